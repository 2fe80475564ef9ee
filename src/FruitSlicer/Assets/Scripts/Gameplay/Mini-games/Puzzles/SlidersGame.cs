/*
 * Runs a sliding-strip picture puzzle: a story picture is cut into equal vertical strips and
 * shuffled across a row of slots, and the player drags strips until each sits in its own slot.
 * Each Slider keeps position, its slot in the finished picture, and index, its current slot;
 * resting x is sliderWidth * index + OFFSET_LEFT. GlueSliders links strips that lie side by side
 * in the right order through parent (left) and child (right), and linked strips then move as one
 * chain. SliderDown handles a drag and, on release, uses GetNearestSlider and ShiftSliders to
 * reorder the row, then re-glues or calls Win.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlidersGame
{
	/// <summary>
	/// 560 150 300 300 
	/// </summary>
	public const int OFFSET_BOTTOM = 560;
	public const int OFFSET_TOP = 150;
	/// <summary>
	/// Base x of slot 0, and the left limit of a drag.
	/// </summary>
	public const int OFFSET_LEFT = 300;
	/// <summary>
	/// Keeps a dragged strip at least this far from App.ScreenWidth.
	/// </summary>
	public const int OFFSET_RIGHT = 300;
	
	/// <summary>
	/// One strip of the picture. A strip whose index equals its position is in place, and parent
	/// and child link it to the strips glued on its left and right.
	/// </summary>
	class Slider
	{
		public Texture2D texture;
		public Sprite sprite;
		private int m_index;
		public int position;
		public Slider parent = null;
		public Slider child = null;
		public Vector3 startPos = new Vector3(0,0,0);

		public int index	//index of slider on the screen, position is it's right position, postion == inex => slider is checked
		{
			get { return m_index; }
			set	
			{
				m_index = value; 
								
				// A negative index is only logged; the value is still stored.
				if (value < 0)
				{
					Debug.LogError("ALERT! Negative index " + value + " on " + this.name);	
				}
			}
		}

		public Vector3 pos //global scene transform position of slider (or sprite)
		{
			get	{ return sprite.transform.position; }
			set	{ sprite.transform.position = value; }
		}
		
		public string name
		{
			get	{ return sprite.name; }
		}
		
		/// <summary>
		/// Animates toward newPos over 0.2 seconds through a sprite action rather than setting pos
		/// directly.
		/// </summary>
		public void Move(Vector3 newPos)
		{
			sprite.RunAction( Actions.MoveTo.Create(0.2f, newPos) ); 
		}
	}
	
	/// <summary>
	/// Static state shared by all handlers and set by GenerateSliders. slidersCount - 1 is the last
	/// slot, which IsEndBlock checks.
	/// </summary>
	private static int slidersCount = 0;
	private static float sliderWidth = 0;
	private static List<Slider> slidersList = new List<Slider>();
	
	/// <summary>
	/// Loads picture 1 of the given group and chapter, cuts it into pieces strips of equal width
	/// and gives each strip a random, distinct starting slot. For example, a 1000-pixel texture
	/// with 10 pieces makes strips 100 wide, and a strip at index 3 is placed at x = 3 * 100 + 300
	/// = 600. It must run before any drag, because the handlers read the list it fills.
	/// </summary>
	public static void GenerateSliders(string group, int chapter, int pieces = 10)//позиция = позиция на финальном изображении, индекс - позиция на поле в данный момент
	{
		slidersList.Clear();
		Texture2D texture;
		texture = Resources.Load("story_pics\\" + group + "\\" + chapter + "\\" + (1)) as Texture2D;
		
		slidersCount = pieces;
		sliderWidth = (float)texture.width / pieces;
				
		// Drawing each slot from this list and removing it makes the starting indices a
		// permutation of 0..pieces-1, so each slot holds exactly one strip.
		List<int> shuffleList = new List<int> ();
		for (int shuffleIndex = 0; shuffleIndex < pieces; shuffleIndex++)
			shuffleList.Add (shuffleIndex);
			
		for (int i = 0; i < pieces; i++)
		{
			Rect rect = new Rect(sliderWidth * i, 0, sliderWidth, texture.height);
			
			int randomIndex = Random.Range(0, shuffleList.Count);
			
			Slider tempSlider = new Slider();
			tempSlider.texture = HOGenerator.CropTexture (texture, rect);
			tempSlider.position = i;
			tempSlider.index = shuffleList[randomIndex];
			slidersList.Add(tempSlider);
			
			shuffleList.RemoveAt(randomIndex);
		}
		
		foreach (Slider slider in slidersList)
		{
			// Sprites are named by their correct position, so the logged names show where each
			// strip belongs.
			slider.sprite = Sprite.Create ("slider_" + slider.position, Shader.Find ("evnodor/Sprites/Normal"), slider.texture);
			slider.sprite.transform.parent = Scene.CurrentScene.transform;
			slider.sprite.HotSpotToCenter();
			slider.pos = new Vector3 (sliderWidth * slider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10);
			slider.sprite.visible = true;
			slider.sprite.ignoreMouse = false;
			slider.sprite.opacity = 1.0f;
			
			// Pressing a strip starts the drag that SliderDown handles.
			slider.sprite.onMouseDown += (responder) =>
			{
				SliderDown (slider);
			};
			
			slider.sprite.Show();
			// The cropped texture is only needed to build the sprite, so the reference is dropped
			// afterwards.
			slider.texture = null;
		}
	}
	
	/// <summary>
	/// Drives one drag through App.TrackMouse: the first delegate follows the pointer and the
	/// second runs on release.
	/// </summary>
	private static void SliderDown(Slider slider)
	{
		slider.startPos = slider.pos;
		
		AudioSystem.PlaySound("ho/heap_pick", false);
		
		
		int oldIndex = slider.index;
		// Holds the x of the previous move step, so each step moves by the difference since the
		// last step, not since the press.
		Vector3 oldPos = slider.startPos;
		
		bool direction = false;
		
		App.TrackMouse(delegate (Vector2 p1)
		{
			float pos = p1.x; 
			// The pointer x is clamped to the range from OFFSET_LEFT to App.ScreenWidth -
			// OFFSET_RIGHT.
			if (pos < OFFSET_LEFT) //300
			{
				pos = OFFSET_LEFT;
			}
			else if (pos > App.ScreenWidth - OFFSET_RIGHT)
			{
				pos = App.ScreenWidth - OFFSET_RIGHT;
			}
			
			// Per-step delta: a move from 500 to 530 gives 30, which is applied to every strip
			// glued to the dragged one so the chain keeps its spacing.
			Vector3 move = new Vector3(pos - oldPos.x, 0, 0);
			
			Vector3 newPos = slider.pos;
			newPos.x = pos;
			// z of -100 lifts the dragged strips off the resting depth of -10.
			newPos.z = -100;
			slider.pos = newPos;
			oldPos = newPos;
			
			Slider parentSlider = slider.parent; //находим верхнего: поднимаем все нижние пидезны, that are connected
			while (parentSlider != null)
			{
				Vector3 tmp = parentSlider.pos; tmp.z = -100; parentSlider.pos = tmp;
				parentSlider.pos = parentSlider.pos + move;
				parentSlider = parentSlider.parent;
			}
			
			Slider childSlider = slider.child; //Перемещаем родительские слайдеры что slider - верхний
			while (childSlider != null)
			{
				Vector3 tmp = childSlider.pos; tmp.z = -100; childSlider.pos = tmp;
				childSlider.pos = childSlider.pos + move;
				childSlider = childSlider.child;
			}
		},
		delegate (Vector2 p2)
		{
			// The input blocker stays up until the timer at the end, so no new drag starts while
			// the strips animate.
			AudioSystem.PlaySound("ho/heap_put", false);
			Scene.CurrentScene.m_inputBlocker.Show();
			
			// Releasing to the right of the press point means moving right. A chain touching slot
			// 0 can only go right, and one touching the last slot can only go left.
			direction = (p2.x > slider.startPos.x);	
			
			if (IsStartBlock(slider))
				direction = true;
			else if (IsEndBlock(slider))
				direction = false;
			
			// The target's pos and index are copied before ShiftSliders changes them, because the
			// chain takes over the target's old slot.
			Slider nearestSlider = GetNearestSlider(slider, ref direction); 
			Vector3 nearestSliderPos = nearestSlider.pos;
			int nearestIndex = nearestSlider.index;
			
			ShiftSliders(slider, nearestSlider, direction);
			
			// The chain end facing the direction of travel lands on the target slot: the highest
			// strip when going right, the lowest when going left.
			if (direction)
			{
				slider = GetHighestInChain(slider);
			}
			else
			{
				slider = GetLowestInChain(slider);
			}
			slider.Move(nearestSliderPos);
			slider.index = nearestIndex;
			
			
			// Re-indexes the rest of the chain on consecutive slots around the landed strip: each
			// parent goes one slot lower and each child one slot higher, and each is animated to
			// its slot x.
			bool has = false;
			Slider tmpSlider = null;
			if (slider.parent != null)
			{
				tmpSlider = slider.parent;
				tmpSlider.index = slider.index - 1;
				
				tmpSlider.Move(new Vector3(sliderWidth * tmpSlider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));				
				
				has = true;
				while (has)
				{
					if (tmpSlider.parent != null)
					{
						int index = tmpSlider.index - 1; 
						tmpSlider = tmpSlider.parent;
						tmpSlider.index = index;
						
						tmpSlider.Move(new Vector3(sliderWidth * tmpSlider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
						
						
					}
					else
					{
						has = false;
					}
				}
			}
			
			
			if (slider.child != null)
			{
				tmpSlider = slider.child;
				tmpSlider.index = slider.index + 1;

				tmpSlider.Move(new Vector3(sliderWidth * tmpSlider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
				
				has = true;
				while (has)
				{
					if (tmpSlider.child != null)
					{
						int index = tmpSlider.index + 1; 
						tmpSlider = tmpSlider.child;
						tmpSlider.index = index;
						
						tmpSlider.Move(new Vector3(sliderWidth * tmpSlider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
					}
					else
					{
						has = false;
					}
				}
			}
			
			// On a win the blocker is hidden at once; otherwise strips that now sit next to their
			// correct neighbours are linked.
			if (IsWin())
			{
				Scene.CurrentScene.m_inputBlocker.Hide();
				Win();
			}
			else
			{
				GlueSliders();
			}
			
			Scene.CurrentScene.AddTimer (0.5f, delegate(Timer timer)
			{
				Scene.CurrentScene.m_inputBlocker.Hide();
			});
		});	
	}
	
	/// <summary>
	/// Makes room for the dragged chain by moving each strip between the chain and the target by
	/// the chain's length, toward the slots the chain leaves. A neighbouring chain moves whole when
	/// any member is hit, and excepts keeps any strip from moving twice. For example, with a chain
	/// at 2 and 3 going right to a target at 6, the strips at 4, 5 and 6 move to 2, 3 and 4,
	/// leaving 5 and 6 for the chain.
	/// </summary>
	private static void ShiftSliders(Slider movedSlider, Slider nearestSlider, bool direction)
	{
		Debug.Log("Shiftsliders. Moved slider" + movedSlider.name + " nearest" + nearestSlider.name +
			" direction " +  direction);
		
		AudioSystem.PlaySound("puzzles/elements_swap", false);
		
		List<Slider> excepts = new List<Slider>();
		
		excepts.Add(movedSlider);
		
		// lowIndex and hightIndex become the indices of the chain's outer strips, found by walking
		// the parent and child links.
		int lowIndex = movedSlider.index;
		int hightIndex = movedSlider.index;
		
		bool has = false;
		Slider tmpSlider = null;
		if (movedSlider.parent != null)
		{
			tmpSlider = movedSlider.parent;
			excepts.Add(tmpSlider);
			
			lowIndex = tmpSlider.index;
			
			has = true;
			while (has)
			{
				if (tmpSlider.parent != null)
				{
					tmpSlider = tmpSlider.parent;
					excepts.Add(tmpSlider);
					lowIndex = tmpSlider.index;
				}
				else
				{
					has = false;
				}
			}
		}
		
		if (movedSlider.child != null)
		{
			tmpSlider = movedSlider.child;
			excepts.Add(tmpSlider);
			
			hightIndex = tmpSlider.index;
			Debug.Log ("hinghIndex = " + hightIndex);

			
			has = true;
			while (has)
			{
				if (tmpSlider.child != null)
				{
					tmpSlider = tmpSlider.child;
					excepts.Add(tmpSlider);
					
					hightIndex = tmpSlider.index;
				Debug.Log ("hinghIndex = " + hightIndex);
				}
				else
				{
					has = false;
				}
			}
		}

		// Number of strips in the dragged chain, which is how far each displaced strip moves.
		int shiftDistance = excepts.Count;
		
		Debug.Log("shift distance " + shiftDistance);
		
		Debug.Log ("direction x" + direction);
		
		if (direction)
		{
			Debug.Log ("from " + (hightIndex + 1) + " to " + nearestSlider.index);

			
			for (int i = hightIndex + 1; i <= nearestSlider.index; i++)
			{
				Slider slider = GetSliderAt(i);
				if (!excepts.Contains(slider) && slider != null)
				{
					Debug.Log("i " + i);
					excepts.Add(slider); 
					slider.index = slider.index - shiftDistance;				
					slider.Move(new Vector3(sliderWidth * slider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
					if (slider.parent != null)
					{
						tmpSlider = slider.parent;
						excepts.Add(tmpSlider);
						tmpSlider.index = tmpSlider.index - shiftDistance;
						tmpSlider.Move(new Vector3(sliderWidth * tmpSlider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
						
						has = true;
						while (has)
						{
							if (tmpSlider.parent != null)
							{
								tmpSlider = tmpSlider.parent;
								excepts.Add(tmpSlider);
								tmpSlider.index = tmpSlider.index - shiftDistance;
								tmpSlider.Move(new Vector3(sliderWidth * tmpSlider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
							}
							else
							{
								has = false;
							}
						}
					}
					if (slider.child != null)
					{
						tmpSlider = slider.child;
						excepts.Add(tmpSlider);
						tmpSlider.index = tmpSlider.index - shiftDistance;
						tmpSlider.Move(new Vector3(sliderWidth * tmpSlider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
						
						has = true;
						while (has)
						{
							if (tmpSlider.child != null)
							{
								tmpSlider = tmpSlider.child;
								excepts.Add(tmpSlider);
								tmpSlider.index = tmpSlider.index - shiftDistance;
								tmpSlider.Move(new Vector3(sliderWidth * tmpSlider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
							}
							else
							{
								has = false;
							}
						}
					}
				}
			}
		}
		else
		{	
			
			Debug.Log ("from2 " + nearestSlider.index + " to " + (lowIndex - 1));
			
			
			// Moving left mirrors the loop above: slots from just below the chain down to the
			// target shift up by the chain length. For example, a chain at 5 and 6 with target 2
			// sends 4, 3 and 2 to 6, 5 and 4.
			for (int i = lowIndex - 1; i >= nearestSlider.index; i--)
			{
				Slider slider = GetSliderAt(i);
				if (!excepts.Contains(slider) && slider != null)
				{
					Debug.Log("slider at index " + i + " name = " + slider.name);
					slider.index = slider.index + shiftDistance;
					Debug.Log ("new index = " + slider.index);
					excepts.Add(slider);
					slider.Move(new Vector3(sliderWidth * slider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
					
					if (slider.parent != null)
					{
						tmpSlider = slider.parent;
						tmpSlider.index = tmpSlider.index + shiftDistance;
						excepts.Add(tmpSlider);	
						tmpSlider.Move(new Vector3(sliderWidth * tmpSlider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
						
						has = true;
						while (has)
						{
							if (tmpSlider.parent != null)
							{
								tmpSlider = tmpSlider.parent;
								tmpSlider.index = tmpSlider.index + shiftDistance;
								excepts.Add(tmpSlider);
								tmpSlider.Move(new Vector3(sliderWidth * tmpSlider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
							}
							else
							{
								has = false;
							}
						}
					}
					if (slider.child != null)
					{
						tmpSlider = slider.child;
						tmpSlider.index = tmpSlider.index + shiftDistance;
						excepts.Add(tmpSlider);	
						tmpSlider.Move(new Vector3(sliderWidth * tmpSlider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
						
						has = true;
						while (has)
						{
							if (tmpSlider.child != null)
							{
								tmpSlider = tmpSlider.child;
								tmpSlider.index = tmpSlider.index + shiftDistance;
								excepts.Add(tmpSlider);
								tmpSlider.Move(new Vector3(sliderWidth * tmpSlider.index + OFFSET_LEFT, OFFSET_BOTTOM, -10));
							}
							else
							{
								has = false;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Finds the strip outside the dragged chain that is closest to the chain's leading end,
	/// measured with Vector3.Distance on current positions, z included. It then swaps that strip
	/// for the far end of its own chain, so a glued group is jumped over as a whole. Finally it
	/// rewrites direction from the resulting indices: left if the target's index is below the
	/// leading end's, right otherwise.
	/// </summary>
	private static Slider GetNearestSlider(Slider _slider, ref bool direction) //считаем по центру изображения
	{
		Debug.Log("Getting nearest slider for " + _slider.name + " direction " + direction);
		//мы двигаем f: находим f - нижний
	
		//получаем список всех f, которые двигаем
		//проходимся по всем f и сравниваем по x
		
		float minDistance = 5000;
		Slider nearest = null;
			
		Slider highest = _slider;
		Slider lowest = _slider;
		
		List<Slider> excepts = new List<Slider>();
		excepts.Add(_slider);
		
		if (_slider.parent != null)
		{
			
			Slider tmpSlider = _slider.parent;
			excepts.Add(tmpSlider);
			lowest = tmpSlider;
			
			bool has = true;
			while (has)
			{
				if (tmpSlider.parent != null)
				{
					tmpSlider = tmpSlider.parent;
					lowest = tmpSlider;
					excepts.Add(tmpSlider);
				}
				else
				{
					has = false;
				}
			}
		}
		
		if (_slider.child != null)
		{
			Slider tmpSlider = _slider.child;
			excepts.Add(tmpSlider);
			highest = tmpSlider;
			
			bool has = true;
			while (has)
			{
				if (tmpSlider.child != null)
				{
					tmpSlider = tmpSlider.child;
					highest = tmpSlider;
					excepts.Add(tmpSlider);
				}
				else
				{
					has = false;
				}
			}
		}
		
		// Going right, the chain's highest strip leads; going left, its lowest does.
		if (direction)
		{
			_slider = highest;
		}
		else
		{
			_slider = lowest;
		}
		
		//составляем список всех слайдеров минус те которые мы двигаем те которые мы двигаем excepts
		
		foreach (Slider neighbour in slidersList)
		{
			if (!excepts.Contains(neighbour))
			{
				Debug.Log("!newghbour list contains " + neighbour.name);
				Debug.Log("distance " + Vector3.Distance(_slider.pos, neighbour.pos));
				if (Vector3.Distance(_slider.pos, neighbour.pos) < minDistance)
				{
					Debug.Log("dist " + _slider.pos + " " + neighbour.pos);
					minDistance = Vector3.Distance(_slider.pos, neighbour.pos);
					Debug.Log("dist " + minDistance);
					nearest = neighbour;
				}
			}
		}
		
		foreach(Slider s in excepts){Debug.Log("neighbour " + s.name);}
		
		Slider chechMe = null;
		
		// Going left takes the lowest strip of the target's chain; going right takes its highest.
		if (!direction)
		{
			bool has = false;
			if (nearest.parent != null)
			{
				chechMe = nearest.parent;
				has = true;
				while(has)
				{
					if (chechMe.parent != null)
					{
						chechMe = chechMe.parent;	
					}
					else
					{
						has = false;
					}
				}
			}
		}
		else
		{
			
			Debug.Log("direction positive");
			bool has = false;
			if (nearest.child != null)
			{
				Debug.Log("child found " + nearest.child.name);
				chechMe = nearest.child;
				has = true;
				while(has)
				{
					if (chechMe.child != null)
					{
						Debug.Log("child found" + chechMe.child.name);
						chechMe = chechMe.child;	
					}
					else
					{
						has = false;
					}
				}
			}
		}
		
		
			
		if (chechMe != null)
			nearest = chechMe;
		
		Debug.Log("nearest2 + " + nearest.name);
		
		Debug.Log("indexes: nearestSlider.index " + nearest.index + "_slider.index" + _slider.index);
		
		if (nearest.index < _slider.index)
			direction = false;
		else
			direction = true;
					
		return nearest;
	}
	
	/// <summary>
	/// Links each strip to the strips beside it by index that are also its neighbours in the
	/// finished picture. For example, strips with positions 4 and 5 lying at indices 7 and 8 become
	/// parent and child. The move routines read these links to carry chains together.
	/// </summary>
	private static void GlueSliders()
	{
		foreach (Slider slider in slidersList)
		{
			Slider tmp = GetSliderAt(slider.index + 1);
			
			if (slider != null)
			{
				if (slider.index + 1 < slidersList.Count)
				{
					if (tmp != null)
					{
						if (tmp.position == slider.position + 1)
						{
							slider.child = GetSliderAt(slider.index + 1);
						}
					}
				}
			}
			
			tmp = GetSliderAt(slider.index - 1);
			
			if (slider != null)
				if (slider.index > 0)
				{
					if (tmp != null)
					{
						if (tmp.position == slider.position - 1)
						{
							slider.parent = GetSliderAt(slider.index - 1);
						}
					}
					
				}
				
			if (slider == null)
				Debug.Log("!!! NULL SLIDER !!!");
			if (tmp == null)
				Debug.Log ("!!! NULL TMP SLIDER !!!");
		}
	}
	
	/// <summary>
	/// Linear search by current slot that returns the first match, or null (and a log line) when no
	/// strip has that index.
	/// </summary>
	private static Slider GetSliderAt(int index)
	{
		foreach (Slider slider in slidersList)
		{
			if (slider.index == index)
			{
				return slider;
			}
		}
		
		Debug.Log("slider at " + index + " is NULL");
		return null;
	}
	
	/// <summary>
	/// Follows parent links to the leftmost strip of a chain; a strip with no parent returns
	/// itself.
	/// </summary>
	private static Slider GetLowestInChain(Slider _slider)
	{
		while (_slider.parent != null)
		{
			_slider = _slider.parent;
		}
		return _slider;
	}
	
	/// <summary>
	/// Follows child links to the rightmost strip of a chain; a strip with no child returns itself.
	/// </summary>
	private static Slider GetHighestInChain(Slider _slider)
	{
		while (_slider.child != null)
		{
			_slider = _slider.child;
		}
		return _slider;
	}
	
	/// <summary>
	/// True when the strip, or any strip glued to its left, sits in slot 0.
	/// </summary>
	private static bool IsStartBlock(Slider slider)
	{
		if (slider.index == 0)
			return true;
		else
		{
			if (slider.parent != null)
			{
				Slider tmp = slider.parent;
				if (tmp.index == 0)
					return true;
				
				bool has = true;
				while (has)
				{
					if (tmp.parent != null)
					{
						tmp = tmp.parent;
						if (tmp.index == 0)
							return true;
					}
					else
					{
						has = false;
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// True when the strip, or any strip glued to its right, sits in the last slot, slidersCount -
	/// 1.
	/// </summary>
	private static bool IsEndBlock(Slider slider)
	{
		if (slider.index == slidersCount - 1)
			return true;
		else
		{
			if (slider.child != null)
			{
				Slider tmp = slider.child;
				if (tmp.index == slidersCount - 1)
					return true;
				
				bool has = true;
				while (has)
				{
					if (tmp.child != null)
					{
						tmp = tmp.child;
						if (tmp.index == slidersCount - 1)
							return true;
					}
					else
					{
						has = false;
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// The puzzle is solved when every strip's current index equals its position.
	/// </summary>
	private static bool IsWin()
	{
		foreach (Slider slider in slidersList)
		{
			if (slider.index != slider.position)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// After 0.3 seconds, adds one to the stored hints_count (a missing value counts as 0, giving
	/// 1), sets the congratulations flag and loads the story scene.
	/// </summary>
	public static void Win()
	{	
		Scene.CurrentScene.AddTimer(0.3f, delegate (Timer timer)
        {
			Debug.Log("win!");
            int hintsCount = 0;

            if (GameState.Has("hints_count"))
            {
                int.TryParse(GameState.Get("hints_count", 0).ToString(), out hintsCount);
            }

			hintsCount += 1;

			GameState.Set ("hints_count", (float)hintsCount);

			GameState.Set("need_show_congrats");
			App.LoadLevel ("scene_story");
        });
	}
}
