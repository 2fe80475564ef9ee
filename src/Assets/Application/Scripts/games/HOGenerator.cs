/*
 * Builds and runs matching levels: copies of the same picture are scattered across the screen
 * among decoys, and the player clicks the copies that belong together. Each Generate method first
 * calls InitValues, which reloads saved totals, starts the level timer and zeroes the per-level
 * counters. It then draws distinct textures from Resources, creates sprites at random positions
 * and depths, wires each one to a click handler and, if asked, starts a coroutine that keeps
 * moving pieces. The click handlers share one static selection state (selectedSprite,
 * activeSprites and the running shake coroutines) and, once a group is complete, call AddPoints
 * and animate the pieces away. Crystals are placed with alternate textures and grant hints when
 * collected, and WinLevel runs when pairsFound reaches pairsTotal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Every member is static, so only one level's state exists at a time, and each Generate method
/// resets it through InitValues before it creates any piece.
/// </summary>
public class HOGenerator  {
    
	/// <summary>
	/// These four margins bound every random position: X is drawn between OFFSET_LEFT and
	/// ScreenWidth minus OFFSET_RIGHT, and Y between OFFSET_BOTTOM and ScreenHeight minus
	/// OFFSET_TOP. HeapDown clamps dragged pieces to the same rectangle.
	/// </summary>
	public const int OFFSET_LEFT = 300;
	public const int OFFSET_RIGHT = 300;
	public const int OFFSET_BOTTOM = 250;
	public const int OFFSET_TOP = 200;

	/// <summary>
	/// Halves are drawn from a band narrowed by 80 more on every side. On a 1920-wide screen X then
	/// runs from 380 to 1540 instead of 300 to 1620.
	/// </summary>
	public const int HALFS_ADDITIONAL_OFFSET = 80;

	//в 7 ХО зазоры между парами считаются с 5 п, как Х,У люб мешка
	public const int PAIRS_INTERVAL = 5;
	/// <summary>
	/// Matching pieces start at this depth and step down by PAIRS_INTERVAL per texture (-300, -305,
	/// -310, ...). Decoys start at -1 and step down by 1 each, so the two groups use separate depth
	/// ranges.
	/// </summary>
	public const int PAIRS_Z_OFFSET = -300;

	/// <summary>
	/// Used by GenerateHeap when isDouble is set: the first copy of every texture goes to the heap
	/// at (450, 350) and the second to the heap at (1450, 800).
	/// </summary>
	public const int HEAP_1_X = 450;
	public const int HEAP_1_Y = 350;
	public const int HEAP_2_X = 1450;
	public const int HEAP_2_Y = 800;

	//отдаление объектов друг от друга
	public const int MIN_DISTANCE = 200;

	const int DEFAULT_TIME = 600;
	/// <summary>
	/// Seconds on the countdown timer. A match completed less than this long after the previous
	/// match (or after the level start) counts as a combo in AddPoints.
	/// </summary>
	const float COMBO_TIME = 5;	
	/// <summary>
	/// Base score for every completed group, whether it has two or three pieces. ShakePiece also
	/// uses this value as its bob height of 20 units.
	/// </summary>
	const int POINTS_FOR_PAIR = 20;
    /// <summary>
    /// The combo bonus is round(20 * 0.5 * multiplier), so multipliers 1, 2 and 3 give 10, 20 and
    /// 30. From multiplier 7 upward the result of 70 or more is cut to MAX_COMBO_POINTS, 60.
    /// </summary>
    const float POINTS_COMBO_COEFFICIENT = 0.5f;
    const int MAX_COMBO_POINTS = 60;
    /// <summary>
    /// Every 10 collected crystals turn into one hint, and the crystal counter then starts again
    /// from 0.
    /// </summary>
    const int CRYSTALS_FOR_HINT = 10;
    const int MOVING_INTERVAL = 1;

	/// <summary>
	/// The first piece of the current attempt. Later clicks are compared with it by name, and all
	/// copies of one texture share the name "pair_" plus the texture name, so a name match means
	/// the same picture.
	/// </summary>
	static MouseResponder selectedSprite = null;
	/// <summary>
	/// The pieces gathered in the current attempt, the selected one included. A group is complete
	/// when its count reaches 2 or 3, depending on the level type. Matched pieces leave this list
	/// only when their fly-off timer destroys them.
	/// </summary>
	static List<MouseResponder> activeSprites = new List<MouseResponder>();

	/// <summary>
	/// Null unless a generator ran with isMoving. MoveRandomPiece holds the same list object, so a
	/// click handler that removes a matched piece here also stops that piece from being picked for
	/// movement.
	/// </summary>
	static List<Sprite> piecesForMove = null;

	/// <summary>
	/// Each shake started by a click handler is stored in shakeCoroutineList. ShakePiece does not
	/// end by itself while its piece exists, so every handler stops the whole list before it
	/// changes the selection.
	/// </summary>
	static IEnumerator shakeCoroutine;
	static List<IEnumerator> shakeCoroutineList = new List<IEnumerator>();

	static IEnumerator movingCoroutine;

	/// <summary>
	/// currentScore covers the running level only. totalScore is loaded from GameState in
	/// InitValues, grows with every match and is saved back in WinLevel.
	/// </summary>
	static int currentScore = 0;
	static int totalScore = 0;
    public static int hintsCount = 0;
    public static int pairsTotal = 0;
	/// <summary>
	/// Counts completed groups, with a triple counting as one, and is compared with pairsTotal to
	/// detect the win.
	/// </summary>
	static int pairsFound = 0;
	/// <summary>
	/// Progress toward the next hint, from 0 to 9. It is loaded from GameState and saved again on a
	/// win, so partial progress carries over between levels.
	/// </summary>
	static int crystalsCount = 0;

	/// <summary>
	/// A Timer component added to the scene object by InitValues. Its timeToFire counts down, and
	/// the code uses it as the level clock for combos, the heap hold time and the time shown in the
	/// panel. WinLevel destroys it and sets this field back to null.
	/// </summary>
	static Timer levelTimer = null;

	/// <summary>
	/// The value of timeToFire at the previous match, or at level start, so that AddPoints can
	/// measure the gap between matches.
	/// </summary>
	static float lastPairTime = 0;
	static int comboMultiplier = 1;

	public static HOStatistics stats = new HOStatistics();
	/// <summary>
	/// Per-level figures: InitValues zeroes them, GenerateCrystal and AddPoints fill them during
	/// play, and WinLevel copies each one into a GameState key of its own.
	/// </summary>
	public class HOStatistics {
		public int levelScore = 0;
		public int levelTime = 0;
		public int crystalsFound = 0;
		public int crystalsTotal = 0;
		public int totalCombos = 0;
		public int longestCombo = 0;
		public int comboScore = 0;
		public int hintsUsed = 0;
	}

    // pairs
    public static void GeneratePairs(List<string> groups, int fakeCount = 100, int pairsCount = 40, bool isMoving = false) {
        // InitValues has to run before any piece is built: it zeroes stats.crystalsTotal, which
        // GenerateCrystal counts up during generation. It also sets pairsTotal to pairsCount, one
        // per two-copy texture.
        InitValues(pairsCount);
        
		List<Texture2D> allFiles = new List<Texture2D>();
        List<Texture2D> pairsFiles = new List<Texture2D>();
		List<Texture2D> fakeFiles = new List<Texture2D>();
		List<Texture2D> crystalsFiles = new List<Texture2D>();

		// A fresh list is made only for moving levels, and every decoy and matching piece created
		// below is added to it.
		if(isMoving) {
			piecesForMove = new List<Sprite>();
		}

		
		// Textures from all listed group folders are pooled together. A group named twice puts its
		// textures into the pool twice, and the same texture can then be drawn more than once.
		foreach(string tag in groups) {
			Debug.Log("grp "+tag);
        	foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_elements/"+tag)) {
            	allFiles.Add(tex);
        	}
		}

		//найти пары
        for (int i = 0; i < pairsCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            pairsFiles.Add(currentFile);
        }

        //найти фейки
        for (int i = 0; i < fakeCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            fakeFiles.Add(currentFile);
        }

		//коллекция кристаллов
		foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_crystals/")) {
            crystalsFiles.Add(tex);
        }

		// These starting values are always overwritten by random draws before any sprite is
		// placed.
		float imageX = UI.leftSide;
		float imageY = UI.bottomSide;
		float imageZ = -1;

		// создание фейковых пар
		foreach(Texture2D bg in fakeFiles) {

			// The "fake_" prefix keeps decoy names from ever equalling a "pair_" name, so a decoy
			// can never complete a match in the pair handlers.
			Sprite imageBG = Sprite.Create("fake_"+bg.name, Shader.Find("evnodor/Sprites/Normal"), bg);
			imageBG.transform.parent = Scene.CurrentScene.transform;
			imageBG.HotSpotToCenter();

			//Координаты по оси Х могут меняться в пределах: 0 + 300 п отступ слева и справа  ||  1920 - 300 п
			imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
		    //Координаты по оси Y могут меняться в пределах: 0 + 250 п отступ снизу и сверху ||  1080 - 200 п
		    imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
			imageBG.transform.localPosition = new Vector3(imageX, imageY, imageZ);

			// Both arguments are ints, so the int overload is used: whole degrees from 0 to 359.
			float fakeRotation = UnityEngine.Random.Range(0, 360);
            imageBG.transform.eulerAngles = new Vector3(0, 0, fakeRotation);

			// The float overload includes both ends, giving a scale from 0.8 to 1 inclusive.
			float fakeScale = UnityEngine.Random.Range(0.8f, 1);
            imageBG.transform.localScale = new Vector3(fakeScale, fakeScale, fakeScale);

			imageBG.visible = true;
			imageBG.ignoreMouse = false;
			imageBG.opacity = 1;

			// The hit map is looked up by texture name. If no asset exists at that path, the
			// as-cast leaves hitTestMap null.
			imageBG.hitTestMap = Resources.Load("ho_atc_full/"+bg.name+".png.atc", typeof(TextAsset)) as TextAsset;
			imageBG.onMouseClick += FakeClick;
			imageBG.Show();
			imageBG.tag = "fake";

			if(isMoving) {
				piecesForMove.Add(imageBG);
			}

			// Each decoy gets its own depth: with 100 decoys the depths run from -1 to -100.
			imageZ -= 1;
		}

		// создание пар
        float pairZDifference = PAIRS_Z_OFFSET;
		bool generateCrystal = false;
		Vector3 currentCoords = new Vector3(0, 0, 0);
		foreach(Texture2D bg in pairsFiles) {
			// The flag starts false and flips before use, so the 1st, 3rd, 5th... textures get a
			// crystal: 40 pair textures produce 20 crystals.
			generateCrystal = !generateCrystal;
			// Only copies of this texture are recorded here, so spacing is enforced between copies
			// of one picture, not between different pictures or against decoys.
			List<Vector3> tempList = new List<Vector3>();
			tempList.Clear();			
            // Both copies get the identical name "pair_" plus the texture name. PairsClick relies
            // on that to recognise them as a pair.
            for (int j = 0; j < 2; j++) {                
                Sprite imageBG = Sprite.Create("pair_" + bg.name, Shader.Find("evnodor/Sprites/Normal"), bg);
                imageBG.transform.parent = Scene.CurrentScene.transform;
                imageBG.HotSpotToCenter();

				//Координаты по оси Х могут меняться в пределах: 0 + 300 п отступ слева и справа  ||  1920 - 300 п
				imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
                //Координаты по оси Y могут меняться в пределах: 0 + 250 п отступ снизу и сверху ||  1080 - 200 п
                imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
                // The first copy goes anywhere. The second is redrawn until CheckDistance accepts
                // it, that is, until it lies at least MIN_DISTANCE (200) from the first.
                if(j != 0) {
					if(!CheckDistance(new Vector3(imageX, imageY, pairZDifference), tempList)) {
						while(!CheckDistance(new Vector3(imageX, imageY, pairZDifference), tempList)) {
							imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
            				imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
						}
					}
				}

				tempList.Add(new Vector3(imageX, imageY, pairZDifference));
				imageBG.transform.localPosition = new Vector3(imageX, imageY, pairZDifference);
	            
				float pairsRotation = UnityEngine.Random.Range(0, 360);
                imageBG.transform.eulerAngles = new Vector3(0, 0, pairsRotation);
				float pairScale = UnityEngine.Random.Range(0.8f, 1);
                imageBG.transform.localScale = new Vector3(pairScale, pairScale, pairScale);

                imageBG.visible = true;
                imageBG.ignoreMouse = false;
                imageBG.opacity = 1;               

				imageBG.hitTestMap = Resources.Load("ho_atc_full/"+bg.name+".png.atc", typeof(TextAsset)) as TextAsset;
				imageBG.tag = "pair";

				imageBG.onMouseClick += PairsClick;

				imageBG.Show();

				if(isMoving) {
					piecesForMove.Add(imageBG);
				}                

                //Crystal Generator
				if(j==0 && generateCrystal) {
					GenerateCrystal(crystalsFiles, imageX, imageY, pairZDifference);	
				}
				
			}

			// Both copies of a texture share one depth, and the next texture is placed 5 units
			// lower.
			pairZDifference -= PAIRS_INTERVAL;
		}

		// Started only after every piece is in the list. The coroutine keeps a reference to
		// piecesForMove rather than a snapshot, so later removals take effect.
		if(isMoving) {
            movingCoroutine = MoveRandomPiece(piecesForMove);
			Scene.CurrentScene.StartCoroutine(movingCoroutine);
		}
	}

	/// <summary>
	/// Click handler for two-copy pieces. A click completes a pair only if a piece is already
	/// selected, it has the same name, it is a different object and it is not already in
	/// activeSprites. Any other click restarts the selection. Example: click cup1 and it becomes
	/// selected and shakes; click key1 and the names differ, so key1 replaces cup1; click key2 and
	/// the names match, activeSprites reaches 2 and the pair is scored and removed.
	/// </summary>
	static void PairsClick(MouseResponder mr) {
		Debug.Log("paris click on "+mr.name);
		AudioSystem.PlaySound("ho/activate_"+UnityEngine.Random.Range(1,4), false);
		// The check on activeSprites keeps a piece already in the current group from being counted
		// twice.
		if(selectedSprite != null && selectedSprite.name == mr.name && selectedSprite != mr && !activeSprites.Contains(mr)) {
            activeSprites.Add(mr);
            shakeCoroutine = ShakePiece(mr);
            shakeCoroutineList.Add(shakeCoroutine);
            Scene.CurrentScene.StartCoroutine(shakeCoroutine);

            // Two pieces complete a pair. Only the handlers of the piece just clicked are cleared;
            // the first piece keeps its own until it is destroyed.
            if (activeSprites.Count == 2) {
				mr.onMouseClick = null;
				mr.onMouseDown = null;
                // Every shake is stopped here, because ShakePiece would otherwise keep bobbing the
                // pieces during the fly-off animation.
                if (shakeCoroutineList.Count > 0) {
                    foreach (IEnumerator ic in shakeCoroutineList) {
                        Scene.CurrentScene.StopCoroutine(ic);
                    }
                    shakeCoroutineList.Clear();
                }
                AudioSystem.PlaySound("ho/pair_find_1", false);
                // The counter rises right away, but the win check runs only in the delayed timer
                // below, after the pieces have left the screen.
                pairsFound++;
				IngamePanel.instance.textPairsLeft = pairsTotal - pairsFound;
				Debug.Log("pair"+pairsFound);

                // AddPoints reads levelTimer, so this path relies on InitValues having created the
                // timer.
                AddPoints();
				selectedSprite = null;

                // Running tweens such as a shake step or a random move are cancelled first, and
                // the piece is taken out of the moving list so MoveRandomPiece cannot pick a piece
                // that is about to be destroyed.
                foreach (MouseResponder resp in activeSprites) {
                    resp.actionManager.RemoveAllActions();
					//удаляем из списка для передвижения
					if(piecesForMove != null && piecesForMove.Contains(resp as Sprite)) {
						piecesForMove.Remove(resp as Sprite);
					}
					// Over 0.2 s each piece is straightened, brought to scale 1 and moved to the
					// screen centre at depth -800.
					resp.RunAction(Actions.RotateTo.Create(0.2f, 0));
					resp.RunAction(Actions.ScaleTo.Create(0.2f, 1));
					resp.RunAction(Actions.MoveTo.Create(0.2f, new Vector3(UI.middle.x, UI.middle.y, -800)));
                }
                // A copy is taken because activeSprites can be cleared or refilled by clicks
                // during the 0.3 s delay, while the copy keeps the pieces this timer must finish.
                List<MouseResponder> found = new List<MouseResponder>(activeSprites);
                // After 0.3 s, once the centre move has ended, each piece moves 200 above the top
                // edge, and 0.3 s later it is destroyed. Both pieces run the win check; WinLevel
                // sets levelTimer to null, so the second call returns at its first line.
                Scene.CurrentScene.AddTimer(0.3f, delegate (Timer t) {
                    foreach (MouseResponder resp in found) {
                        resp.RunAction(Actions.MoveTo.Create(0.2f, new Vector3(UI.middle.x, UI.topSide + 200, -800)));
                        Scene.CurrentScene.AddTimer(0.3f, delegate (Timer t2) {
                            if (pairsFound == pairsTotal) {
                                WinLevel();
                            }
                            activeSprites.Remove(resp);
                            resp.Destroy();
                        });
                    }					
				});

			}
		} else {
            // Any other click first stops all shakes, so at most the newly selected piece is left
            // shaking.
            if (shakeCoroutineList.Count > 0) {
                foreach (IEnumerator ic in shakeCoroutineList) {
                    Scene.CurrentScene.StopCoroutine(ic);
                }
                shakeCoroutineList.Clear();
            }
            // Clicking a different piece starts a new attempt that holds only that piece. Clicking
            // the selected piece again deselects it and empties the attempt.
            if (selectedSprite != mr) {
				activeSprites.Clear();
				activeSprites.Add(mr);
				selectedSprite = mr;

                shakeCoroutine = ShakePiece(mr);
                shakeCoroutineList.Add(shakeCoroutine);
                Scene.CurrentScene.StartCoroutine(shakeCoroutine);
            } else {
				activeSprites.Clear();
				selectedSprite = null;
			}			
		}
	}

	/// <summary>
    /// GENERATE TRIPPLES
    /// </summary>
	public static void GenerateTripples(List<string> groups, int fakeCount = 100, int pairsCount = 40, bool isMoving = false) {
        // Works like GeneratePairs, but every decoy texture is placed twice and every matching
        // texture three times, tagged "tripple" and handled by TripplesClick. With fakeCount 100
        // there are 200 decoys at depths -1 to -200. pairsTotal still counts textures, so 40
        // textures means 40 triples to find.
        InitValues(pairsCount);

        List<Texture2D> allFiles = new List<Texture2D>();
        List<Texture2D> pairsFiles = new List<Texture2D>();
		List<Texture2D> fakeFiles = new List<Texture2D>();
		List<Texture2D> crystalsFiles = new List<Texture2D>();

		if(isMoving) {
			piecesForMove = new List<Sprite>();
		}
		
		foreach(string tag in groups) {
			Debug.Log("grp "+tag);
        	foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_elements/"+tag)) {
            	allFiles.Add(tex);
        	}
		}

		//найти пары
        for (int i = 0; i < pairsCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            pairsFiles.Add(currentFile);
        }

        //найти фейки
        for (int i = 0; i < fakeCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            fakeFiles.Add(currentFile);
        }

		//коллекция кристаллов
		foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_crystals/")) {
            crystalsFiles.Add(tex);
        }

		float imageX = UI.leftSide;
		float imageY = UI.bottomSide;
		float imageZ = -1;

		// создание фейковых тройных пар
		foreach(Texture2D bg in fakeFiles) {
			//add 2 tripple fakes
			for(int i = 0; i < 2; i++) {
				Sprite imageBG = Sprite.Create("fake_"+bg.name, Shader.Find("evnodor/Sprites/Normal"), bg);
				imageBG.transform.parent = Scene.CurrentScene.transform;
				imageBG.HotSpotToCenter();

				//Координаты по оси Х могут меняться в пределах: 0 + 300 п отступ слева и справа  ||  1920 - 300 п
				imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
				//Координаты по оси Y могут меняться в пределах: 0 + 250 п отступ снизу и сверху ||  1080 - 200 п
				imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
				imageBG.transform.localPosition = new Vector3(imageX, imageY, imageZ);

				float fakeRotation = UnityEngine.Random.Range(0, 360);
				imageBG.transform.eulerAngles = new Vector3(0, 0, fakeRotation);

				float fakeScale = UnityEngine.Random.Range(0.8f, 1);
				imageBG.transform.localScale = new Vector3(fakeScale, fakeScale, fakeScale);

				imageBG.visible = true;
				imageBG.ignoreMouse = false;
				imageBG.opacity = 1;

				imageBG.hitTestMap = Resources.Load("ho_atc_full/"+bg.name+".png.atc", typeof(TextAsset)) as TextAsset;
				imageBG.onMouseClick += FakeClick;
				imageBG.Show();
				imageBG.tag = "fake";

				if(isMoving) {
					piecesForMove.Add(imageBG);
				}

				imageZ -= 1;
			}
			
		}

		// создание пар
        float pairZDifference = PAIRS_Z_OFFSET;
		bool generateCrystal = false;
		foreach(Texture2D bg in pairsFiles) {
			generateCrystal = !generateCrystal;
			List<Vector3> tempList = new List<Vector3>();
			tempList.Clear();			
            // The second and third copies are each redrawn until they lie at least 200 from every
            // earlier copy of the same texture.
            for (int j = 0; j < 3; j++) {                
                Sprite imageBG = Sprite.Create("pair_" + bg.name, Shader.Find("evnodor/Sprites/Normal"), bg);
                imageBG.transform.parent = Scene.CurrentScene.transform;
                imageBG.HotSpotToCenter();

				//Координаты по оси Х могут меняться в пределах: 0 + 300 п отступ слева и справа  ||  1920 - 300 п
				imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
                //Координаты по оси Y могут меняться в пределах: 0 + 250 п отступ снизу и сверху ||  1080 - 200 п
                imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
                if(j != 0) {
					if(!CheckDistance(new Vector3(imageX, imageY, pairZDifference), tempList)) {
						while(!CheckDistance(new Vector3(imageX, imageY, pairZDifference), tempList)) {
							imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
            				imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
						}
					}
				}

				tempList.Add(new Vector3(imageX, imageY, pairZDifference));
				imageBG.transform.localPosition = new Vector3(imageX, imageY, pairZDifference);
	            
				float pairsRotation = UnityEngine.Random.Range(0, 360);
                imageBG.transform.eulerAngles = new Vector3(0, 0, pairsRotation);
				float pairScale = UnityEngine.Random.Range(0.8f, 1);
                imageBG.transform.localScale = new Vector3(pairScale, pairScale, pairScale);

                imageBG.visible = true;
                imageBG.ignoreMouse = false;
                imageBG.opacity = 1;               

				imageBG.hitTestMap = Resources.Load("ho_atc_full/"+bg.name+".png.atc", typeof(TextAsset)) as TextAsset;
				imageBG.tag = "tripple";
				imageBG.onMouseClick += TripplesClick;

				imageBG.Show();

				if(isMoving) {
					piecesForMove.Add(imageBG);
				}

                //Crystal Generator
				if(j==0 && generateCrystal) {
					GenerateCrystal(crystalsFiles, imageX, imageY, pairZDifference);	
				}
				
			}

			pairZDifference -= PAIRS_INTERVAL;
		}

		if(isMoving) {
            movingCoroutine = MoveRandomPiece(piecesForMove);
			Scene.CurrentScene.StartCoroutine(movingCoroutine);
		}
	}

	/// <summary>
	/// Same flow as PairsClick, but a group completes at three pieces. Example: T1 selects, T2 with
	/// the same name joins (two pieces now shake), T3 completes the triple. A non-matching click in
	/// between clears the attempt and starts over from that piece.
	/// </summary>
	static void TripplesClick(MouseResponder mr) {
		Debug.Log("tripples click on "+mr.name);
		AudioSystem.PlaySound("ho/activate_"+UnityEngine.Random.Range(1,4), false);
		// selectedSprite stays on the first piece while the group grows. Clicking the second piece
		// again fails the activeSprites check and restarts the attempt with that piece alone.
		if(selectedSprite != null && selectedSprite.name == mr.name && selectedSprite != mr && !activeSprites.Contains(mr)) {
			activeSprites.Add(mr);
            shakeCoroutine = ShakePiece(mr);
            shakeCoroutineList.Add(shakeCoroutine);
            Scene.CurrentScene.StartCoroutine(shakeCoroutine);
			// Three pieces complete the group. The shakes are stopped before the handlers are
			// cleared so no piece keeps bobbing during the fly-off.
			if(activeSprites.Count == 3) {				
                if (shakeCoroutineList.Count > 0) {
                    foreach (IEnumerator ic in shakeCoroutineList) {
                        Scene.CurrentScene.StopCoroutine(ic);
                    }
                    shakeCoroutineList.Clear();
                }
                AudioSystem.PlaySound("ho/pair_find_1", false);
                mr.onMouseClick = null;
				mr.onMouseDown = null;

                pairsFound++;
				IngamePanel.instance.textPairsLeft = pairsTotal - pairsFound;
				Debug.Log("tripple "+pairsFound);

				AddPoints();
				selectedSprite = null;

                foreach (MouseResponder resp in activeSprites) {
                    resp.actionManager.RemoveAllActions();
					if(piecesForMove != null && piecesForMove.Contains(resp as Sprite)) {
						piecesForMove.Remove(resp as Sprite);
					}
					resp.RunAction(Actions.RotateTo.Create(0.2f, 0));
					resp.RunAction(Actions.ScaleTo.Create(0.2f, 1));
					resp.RunAction(Actions.MoveTo.Create(0.2f, new Vector3(UI.middle.x, UI.middle.y, -800)));
                }
                List<MouseResponder> found = new List<MouseResponder>(activeSprites);
                Scene.CurrentScene.AddTimer(0.3f, delegate (Timer t) {
                    foreach (MouseResponder resp in found) {
                        resp.RunAction(Actions.MoveTo.Create(0.2f, new Vector3(UI.middle.x, UI.topSide+200, -800)));
                        Scene.CurrentScene.AddTimer(0.3f, delegate (Timer t2) {
                            if (pairsFound == pairsTotal) {
							    WinLevel();
						    }
						    activeSprites.Remove(resp);
						    resp.Destroy();
                        });
                    }					
				});


			}
		} else {
			if(shakeCoroutineList.Count > 0) {
	            foreach(IEnumerator ic in shakeCoroutineList) {
	                Scene.CurrentScene.StopCoroutine(ic);
	            }
	            shakeCoroutineList.Clear();
	        }
			
			// Unlike PairsClick, the attempt is emptied before the comparison, so re-clicking the
			// selected piece leaves activeSprites empty as well as deselecting it.
			activeSprites.Clear();
			if(selectedSprite != mr) {
				activeSprites.Add(mr);
				selectedSprite = mr;

                shakeCoroutine = ShakePiece(mr);
                shakeCoroutineList.Add(shakeCoroutine);
                Scene.CurrentScene.StartCoroutine(shakeCoroutine);
            } else {
				selectedSprite = null;
			}

		}
	}

	/// <summary>
    /// GENERATE TRIPPLES PAIRS
    /// </summary>
	public static void GenerateTripplePairs(List<string> groups, int fakeCount = 100, int pairsCount = 40, bool isMoving = false) {
        // Places single decoys like GeneratePairs, but the matching textures alternate between
        // three copies and two copies. Example: 40 textures give 20 triples and 20 pairs, 100
        // matching pieces, and pairsTotal 40.
        InitValues(pairsCount);
        
		List<Texture2D> allFiles = new List<Texture2D>();
        List<Texture2D> pairsFiles = new List<Texture2D>();
		List<Texture2D> fakeFiles = new List<Texture2D>();
		List<Texture2D> crystalsFiles = new List<Texture2D>();

		if(isMoving) {
			piecesForMove = new List<Sprite>();
		}
		
		foreach(string tag in groups) {
			Debug.Log("grp "+tag);
        	foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_elements/"+tag)) {
            	allFiles.Add(tex);
        	}
		}

		//найти пары
        for (int i = 0; i < pairsCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            pairsFiles.Add(currentFile);
        }

        //найти фейки
        for (int i = 0; i < fakeCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            fakeFiles.Add(currentFile);
        }

		//коллекция кристаллов
		foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_crystals/")) {
            crystalsFiles.Add(tex);
        }

		float imageX = UI.leftSide;
		float imageY = UI.bottomSide;
		float imageZ = -1;

		// создание фейковых пар
		foreach(Texture2D bg in fakeFiles) {

			Sprite imageBG = Sprite.Create("fake_"+bg.name, Shader.Find("evnodor/Sprites/Normal"), bg);
			imageBG.transform.parent = Scene.CurrentScene.transform;
			imageBG.HotSpotToCenter();

			//Координаты по оси Х могут меняться в пределах: 0 + 300 п отступ слева и справа  ||  1920 - 300 п
			imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
		    //Координаты по оси Y могут меняться в пределах: 0 + 250 п отступ снизу и сверху ||  1080 - 200 п
		    imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
			imageBG.transform.localPosition = new Vector3(imageX, imageY, imageZ);

			float fakeRotation = UnityEngine.Random.Range(0, 360);
            imageBG.transform.eulerAngles = new Vector3(0, 0, fakeRotation);

			float fakeScale = UnityEngine.Random.Range(0.8f, 1);
            imageBG.transform.localScale = new Vector3(fakeScale, fakeScale, fakeScale);

			imageBG.visible = true;
			imageBG.ignoreMouse = false;
			imageBG.opacity = 1;

			imageBG.hitTestMap = Resources.Load("ho_atc_full/"+bg.name+".png.atc", typeof(TextAsset)) as TextAsset;
			imageBG.onMouseClick += FakeClick;
			imageBG.Show();
			imageBG.tag = "fake";

			if(isMoving) {
				piecesForMove.Add(imageBG);
			}

			imageZ -= 1;
		}

		// создание пар
        float pairZDifference = PAIRS_Z_OFFSET;
		bool generateCrystal = false;
		bool generateTripple = false;
		foreach(Texture2D bg in pairsFiles) {
			generateCrystal = !generateCrystal;
			// Both flags start false and flip together, so every texture that gets three copies
			// also gets a crystal, and two-copy textures never do.
			generateTripple = !generateTripple; //every second will be tripple

			int piecesCount = generateTripple ? 3 : 2;

			List<Vector3> tempList = new List<Vector3>();
			tempList.Clear();			
            for (int j = 0; j < piecesCount; j++) {                
                Sprite imageBG = Sprite.Create("pair_" + bg.name, Shader.Find("evnodor/Sprites/Normal"), bg);
                imageBG.transform.parent = Scene.CurrentScene.transform;
                imageBG.HotSpotToCenter();

				//Координаты по оси Х могут меняться в пределах: 0 + 300 п отступ слева и справа  ||  1920 - 300 п
				imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
                //Координаты по оси Y могут меняться в пределах: 0 + 250 п отступ снизу и сверху ||  1080 - 200 п
                imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
                if(j != 0) {
					if(!CheckDistance(new Vector3(imageX, imageY, pairZDifference), tempList)) {
						while(!CheckDistance(new Vector3(imageX, imageY, pairZDifference), tempList)) {
							imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
            				imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
						}
					}
				}

				tempList.Add(new Vector3(imageX, imageY, pairZDifference));
				imageBG.transform.localPosition = new Vector3(imageX, imageY, pairZDifference);
	            
				float pairsRotation = UnityEngine.Random.Range(0, 360);
                imageBG.transform.eulerAngles = new Vector3(0, 0, pairsRotation);
				float pairScale = UnityEngine.Random.Range(0.8f, 1);
                imageBG.transform.localScale = new Vector3(pairScale, pairScale, pairScale);

                imageBG.visible = true;
                imageBG.ignoreMouse = false;
                imageBG.opacity = 1;               

				imageBG.hitTestMap = Resources.Load("ho_atc_full/"+bg.name+".png.atc", typeof(TextAsset)) as TextAsset;
				// The tag tells TripplesPairsClick how many pieces this texture needs. All copies
				// of one texture carry the same tag.
				imageBG.tag = generateTripple ? "tripple" : "pair";
				imageBG.onMouseClick += TripplesPairsClick;

				imageBG.Show();

				if(isMoving) {
					piecesForMove.Add(imageBG);
				}                

                //Crystal Generator
				if(j==0 && generateCrystal) {
					GenerateCrystal(crystalsFiles, imageX, imageY, pairZDifference);	
				}
				
			}

			pairZDifference -= PAIRS_INTERVAL;
		}

		if(isMoving) {
            movingCoroutine = MoveRandomPiece(piecesForMove);
			Scene.CurrentScene.StartCoroutine(movingCoroutine);
		}
	}

	/// <summary>
	/// Same flow as TripplesClick, except that the number of pieces needed comes from the clicked
	/// piece's tag: 3 for "tripple", 2 otherwise.
	/// </summary>
	static void TripplesPairsClick(MouseResponder mr) {
		Debug.Log("tripples click on "+mr.name);
		AudioSystem.PlaySound("ho/activate_"+UnityEngine.Random.Range(1,4), false);
		if(selectedSprite != null && selectedSprite.name == mr.name && selectedSprite != mr && !activeSprites.Contains(mr)) {
			activeSprites.Add(mr);
            shakeCoroutine = ShakePiece(mr);
            shakeCoroutineList.Add(shakeCoroutine);
            Scene.CurrentScene.StartCoroutine(shakeCoroutine);
			bool isTripple = false;
			if(mr.tag == "tripple") {
				isTripple = true;
			}
			// Every copy of a texture has the same tag, so whichever piece is clicked last gives
			// the same required count.
			int defCount = isTripple ? 3 : 2;
			if(activeSprites.Count == defCount) {				
				mr.onMouseClick = null;
				mr.onMouseDown = null;
                if (shakeCoroutineList.Count > 0) {
                    foreach (IEnumerator ic in shakeCoroutineList) {
                        Scene.CurrentScene.StopCoroutine(ic);
                    }
                    shakeCoroutineList.Clear();
                }

				AudioSystem.PlaySound("ho/pair_find_1", false);
                pairsFound++;
				IngamePanel.instance.textPairsLeft = pairsTotal - pairsFound;
				Debug.Log(mr.tag+" "+pairsFound);

                AddPoints();
				selectedSprite = null;

                foreach (MouseResponder resp in activeSprites) {
                    resp.actionManager.RemoveAllActions();
                    if (piecesForMove != null && piecesForMove.Contains(resp as Sprite)) {
                        piecesForMove.Remove(resp as Sprite);
                    }
                    resp.RunAction(Actions.RotateTo.Create(0.2f, 0));
					resp.RunAction(Actions.ScaleTo.Create(0.2f, 1));
					resp.RunAction(Actions.MoveTo.Create(0.2f, new Vector3(UI.middle.x, UI.middle.y, -800)));
                }
                List<MouseResponder> found = new List<MouseResponder>(activeSprites);
                Scene.CurrentScene.AddTimer(0.3f, delegate (Timer t) {
                    foreach (MouseResponder resp in found) {
                        resp.RunAction(Actions.MoveTo.Create(0.2f, new Vector3(UI.middle.x, UI.topSide+200, -800)));
                        Scene.CurrentScene.AddTimer(0.3f, delegate (Timer t2) {
                            if (pairsFound == pairsTotal) {
							    WinLevel();
						    }
						    activeSprites.Remove(resp);
						    resp.Destroy();
                        });
                    }					
				});


			}
		} else {
			if(shakeCoroutineList.Count > 0) {
	            foreach(IEnumerator ic in shakeCoroutineList) {
	                Scene.CurrentScene.StopCoroutine(ic);
	            }
	            shakeCoroutineList.Clear();
	        }
			activeSprites.Clear();
			if(selectedSprite != mr) {
				activeSprites.Add(mr);
				selectedSprite = mr;

                shakeCoroutine = ShakePiece(mr);
                shakeCoroutineList.Add(shakeCoroutine);
                Scene.CurrentScene.StartCoroutine(shakeCoroutine);
            } else {
				selectedSprite = null;
			}


		}
	}



	/// <summary>
	/// GENERATE HALFS
	/// </summary>
	public static void GenerateHalfs(List<string> groups, int fakeCount = 100, int pairsCount = 40, bool isMoving = false) {
		// Cuts textures from the ho_halfs folder into halves. Each decoy shows only the left half
		// of its texture. Each matching texture becomes a left piece tagged "part_0" and a right
		// piece tagged "part_1", and HalfsClick joins them. The groups list is not read here.
		InitValues(pairsCount);
		if(isMoving) {
			piecesForMove = new List<Sprite>();
		}
        List<Texture2D> allFiles = new List<Texture2D>();
		List<Texture2D> pairsFiles = new List<Texture2D>();
		List<Texture2D> fakeFiles = new List<Texture2D>();
		List<Texture2D> crystalsFiles = new List<Texture2D>();

		allFiles.Clear();
		pairsFiles.Clear();
		fakeFiles.Clear();
		crystalsFiles.Clear();

        foreach(Texture2D tex in Resources.LoadAll<Texture2D>("ho_halfs")) {
            allFiles.Add(tex);
        }

        //find pairs
        for (int i = 0; i < pairsCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            pairsFiles.Add(currentFile);
        }

        //find fakes
        for (int i = 0; i < fakeCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            fakeFiles.Add(currentFile);

        }

        //find crystals
		foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_crystals/")) {
            crystalsFiles.Add(tex);
        }

        float imageX = UI.leftSide;
		float imageY = UI.bottomSide;
		float imageZ = -1;

        foreach(Texture2D filefromarray in fakeFiles) {
	        	// CropTexture reads pixels with GetPixels, so these textures must be readable. An
	        	// odd width loses one column, because width/2 is integer division: for width 257
	        	// each half is 128 wide.
	        	Texture2D origTex = CropTexture(filefromarray, new Rect(0, 0, filefromarray.width/2, filefromarray.height)); //left half
				

				Sprite imageBG = Sprite.Create("fake_" + filefromarray.name, Shader.Find("evnodor/Sprites/Normal"), origTex);
                imageBG.transform.parent = Scene.CurrentScene.transform;
                imageBG.HotSpotToCenter();

                imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
                imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
                imageBG.transform.localPosition = new Vector3(imageX, imageY, imageZ);

                float pairsRotation = UnityEngine.Random.Range(0, 360);
                imageBG.transform.eulerAngles = new Vector3(0, 0, pairsRotation);
                float pairScale = UnityEngine.Random.Range(0.8f, 1);
                imageBG.transform.localScale = new Vector3(pairScale, pairScale, pairScale);

                imageBG.visible = true;
                imageBG.ignoreMouse = false;
                imageBG.opacity = 1;


                // Decoys always use the hit map from the "0" folder, the one for left halves,
                // which matches the left-half crop above.
                imageBG.hitTestMap = Resources.Load("ho_atc_half/0/" + filefromarray.name + ".png.atc", typeof(TextAsset)) as TextAsset;
				// Decoys and matching halves get the same _Cutoff value, so both kinds render
				// through the same material setting.
				imageBG.material.SetFloat ("_Cutoff", 0.5f);
				imageBG.onMouseClick += FakeClick;
                imageBG.Show();
                imageBG.tag = "fake";

				if(isMoving) {
					piecesForMove.Add(imageBG);
				}

				imageZ -= 1;
			}
		float pairZDifference = PAIRS_Z_OFFSET;        
		bool generateCrystal = false;
        foreach(Texture2D filefromarray in pairsFiles) {
			Debug.Log("allfiles count 2 "+allFiles.Count);
        	// Logs an error if a chosen texture is still in allFiles, which happens only if the
        	// load returned that texture more than once.
        	if(allFiles.Contains(filefromarray)) {
	        	Debug.LogError("ALERT! tex "+filefromarray.name+" in ALLFILES too!");
	        }
			generateCrystal = !generateCrystal;
				List<Vector3> tempList = new List<Vector3>();
				tempList.Clear();
                for (int j = 0; j < 2; j++) {
					Texture2D origTex;
					if(j == 0) {
						// Left half: columns 0 to width/2. The right half below starts at width/2
						// and has the same width.
						origTex = CropTexture(filefromarray, new Rect(0, 0, filefromarray.width/2, filefromarray.height)); //left half
					} else {
						origTex = CropTexture(filefromarray, new Rect(filefromarray.width/2, 0, filefromarray.width/2, filefromarray.height)); //right half
					}

					Sprite imageBG = Sprite.Create("pair_" + filefromarray.name, Shader.Find("evnodor/Sprites/Normal"), origTex);
                    imageBG.transform.parent = Scene.CurrentScene.transform;
                    imageBG.HotSpotToCenter();

                    //Координаты по оси Х могут меняться в пределах: 0 + 380 п отступ слева и справа  ||  1920 - 300 - 80 п
                    imageX = UnityEngine.Random.Range(OFFSET_LEFT + HALFS_ADDITIONAL_OFFSET, App.ScreenWidth - OFFSET_RIGHT - HALFS_ADDITIONAL_OFFSET);
                    //Координаты по оси Y могут меняться в пределах: 0 + 330 п отступ снизу и сверху ||  1080 - 200 - 80 п
                    imageY = UnityEngine.Random.Range(OFFSET_BOTTOM + HALFS_ADDITIONAL_OFFSET, App.ScreenHeight - OFFSET_TOP - HALFS_ADDITIONAL_OFFSET);
                    // The spacing check is the same as for whole pairs, redrawing inside the
                    // narrower halves band.
                    if(j != 0) {
	                    if(!CheckDistance(new Vector3(imageX, imageY, pairZDifference), tempList)) {
							while(!CheckDistance(new Vector3(imageX, imageY, pairZDifference), tempList)) {
								imageX = UnityEngine.Random.Range(OFFSET_LEFT + HALFS_ADDITIONAL_OFFSET, App.ScreenWidth - OFFSET_RIGHT - HALFS_ADDITIONAL_OFFSET);
								imageY = UnityEngine.Random.Range(OFFSET_BOTTOM + HALFS_ADDITIONAL_OFFSET, App.ScreenHeight - OFFSET_TOP - HALFS_ADDITIONAL_OFFSET);
							}
	                    }
					}

					tempList.Add(new Vector3(imageX, imageY, pairZDifference));
					imageBG.transform.localPosition = new Vector3(imageX, imageY, pairZDifference);
                    
					float pairsRotation = UnityEngine.Random.Range(0, 360);
                    imageBG.transform.eulerAngles = new Vector3(0, 0, pairsRotation);
                    float pairScale = UnityEngine.Random.Range(0.8f, 1);
                    imageBG.transform.localScale = new Vector3(pairScale, pairScale, pairScale);

                    imageBG.visible = true;
                    imageBG.ignoreMouse = false;
                    imageBG.opacity = 1;

					
					// The half index j picks the hit map folder, so each piece is hit-tested
					// against its own half.
					imageBG.hitTestMap = Resources.Load("ho_atc_half/"+j+"/" + filefromarray.name + ".png.atc", typeof(TextAsset)) as TextAsset;
					// The tag decides which side of the centre the piece flies to when HalfsClick
					// completes the pair.
					imageBG.tag = "part_" + j;
					imageBG.onMouseClick += HalfsClick;
					imageBG.material.SetFloat ("_Cutoff", 0.5f);
                    imageBG.Show();

					if(isMoving) {
						piecesForMove.Add(imageBG);
					}

                    //Crystal Generator
					if(j==0 && generateCrystal) {
						GenerateCrystal(crystalsFiles, imageX, imageY, pairZDifference);	
					}
					
				}

			pairZDifference -= PAIRS_INTERVAL;
		}

		if(isMoving) {
			movingCoroutine = MoveRandomPiece(piecesForMove);
			Scene.CurrentScene.StartCoroutine(movingCoroutine);
		}
	}

	/// <summary>
	/// Completes on two halves of one texture, as PairsClick does with whole pictures, but each
	/// half flies to its own side of the centre so the two meet as one image. selectedSprite is not
	/// cleared on a match here.
	/// </summary>
	static void HalfsClick(MouseResponder mr) {
		Debug.Log("halfs click on "+mr.name);		
		AudioSystem.PlaySound("ho/activate_"+UnityEngine.Random.Range(1,4), false);
		if(selectedSprite != null && selectedSprite.name == mr.name && selectedSprite != mr && !activeSprites.Contains(mr)) {
			activeSprites.Add(mr);
            shakeCoroutine = ShakePiece(mr);
            shakeCoroutineList.Add(shakeCoroutine);
            Scene.CurrentScene.StartCoroutine(shakeCoroutine);
            if (activeSprites.Count == 2) {
                mr.onMouseClick = null;
				mr.onMouseDown = null;
                if (shakeCoroutineList.Count > 0) {
                    foreach (IEnumerator ic in shakeCoroutineList) {
                        Scene.CurrentScene.StopCoroutine(ic);
                    }
                    shakeCoroutineList.Clear();
                }
				AudioSystem.PlaySound("ho/pair_find_1", false);
                pairsFound++;
				IngamePanel.instance.textPairsLeft = pairsTotal - pairsFound;
				Debug.Log("half"+pairsFound);

				AddPoints();

                foreach (MouseResponder resp in activeSprites) {
                    resp.actionManager.RemoveAllActions();
					if(piecesForMove != null && piecesForMove.Contains(resp as Sprite)) {
						piecesForMove.Remove(resp as Sprite);
					}
					resp.RunAction(Actions.RotateTo.Create(0.2f, 0));
					resp.RunAction(Actions.ScaleTo.Create(0.2f, 1));
					// part_0 moves half its width to the left of centre and part_1 half its width
					// to the right. For a width of 200 they end at middle.x - 100 and middle.x +
					// 100.
					float halfOffset = ((resp.tag == "part_0") ? -(resp as Sprite).width/2 : (resp as Sprite).width/2);
					resp.RunAction(Actions.MoveTo.Create(0.2f, new Vector3(UI.middle.x+halfOffset, UI.middle.y, -800)));
                    // A timer per half moves it 200 above the top edge while keeping the X it
                    // reached, then destroys it. WinLevel returns early on the second call, as in
                    // PairsClick.
                    Scene.CurrentScene.AddTimer(0.3f, delegate (Timer t) {
                        resp.RunAction(Actions.MoveTo.Create(0.2f, new Vector3(resp.transform.position.x, UI.topSide+200, -800)));
                        Scene.CurrentScene.AddTimer(0.3f, delegate (Timer t2) {
                            if (pairsFound == pairsTotal) {
							    WinLevel();
						    }
						    activeSprites.Remove(resp);
						    resp.Destroy();

                        });
                    });
                }
			}
		} else {
            if (shakeCoroutineList.Count > 0) {
                foreach (IEnumerator ic in shakeCoroutineList) {
                    Scene.CurrentScene.StopCoroutine(ic);
                }
                shakeCoroutineList.Clear();
            }
            activeSprites.Clear();
			if(selectedSprite != mr) {
				activeSprites.Add(mr);
				selectedSprite = mr;

                shakeCoroutine = ShakePiece(mr);
                shakeCoroutineList.Add(shakeCoroutine);
                Scene.CurrentScene.StartCoroutine(shakeCoroutine);
            } else {
				selectedSprite = null;
			}			
		}
	}

	/// <summary>
	/// GENERATE BLACK-WHITE PAIRS
	/// </summary>
	public static void GenerateBlackWhite(List<string> groups, int fakeCount = 100, int pairsCount = 40) {
		// Builds a level with no moving option in which alternate pieces are drawn with the shader
		// named "Black and white" on the left half of the screen, while the others keep the normal
		// shader on the right half.
		InitValues(pairsCount);
        
		List<Texture2D> allFiles = new List<Texture2D>();
        List<Texture2D> pairsFiles = new List<Texture2D>();
		List<Texture2D> fakeFiles = new List<Texture2D>();
		List<Texture2D> crystalsFiles = new List<Texture2D>();
								
		foreach(string tag in groups) {
			Debug.Log("grp "+tag);
        	foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_elements/"+tag)) {
            	allFiles.Add(tex);
        	}
		}

		//find pairs
        for (int i = 0; i < pairsCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            pairsFiles.Add(currentFile);
        }

        //find fakes
        for (int i = 0; i < fakeCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            fakeFiles.Add(currentFile);
        }

		//crystals
		foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_crystals/")) {
            crystalsFiles.Add(tex);
        }

		float imageX = UI.leftSide;
		float imageY = UI.bottomSide;
		bool addToBW = false;
		float imageZ = -1;
		//add fakes
		foreach(Texture2D bg in fakeFiles) {
			// The flag starts false and flips per decoy, so the 1st, 3rd... decoys go to the left
			// half with the black-and-white shader and the rest to the right half in normal
			// colour.
			addToBW = !addToBW;
			Sprite imageBG = Sprite.Create("fake_"+bg.name, Shader.Find("evnodor/Sprites/Normal"), bg);
			imageBG.transform.parent = Scene.CurrentScene.transform;
			imageBG.HotSpotToCenter();

			imageX = (addToBW) ? UnityEngine.Random.Range(OFFSET_LEFT, UI.middle.x) : UnityEngine.Random.Range(UI.middle.x, App.ScreenWidth - OFFSET_RIGHT);
			imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
			imageBG.transform.localPosition = new Vector3(imageX, imageY, imageZ);

			float fakeRotation = UnityEngine.Random.Range(0, 360);
            imageBG.transform.eulerAngles = new Vector3(0, 0, fakeRotation);
			
			float fakeScale = UnityEngine.Random.Range(0.8f, 1);
            imageBG.transform.localScale = new Vector3(fakeScale, fakeScale, fakeScale);

			if(addToBW) {
				imageBG.GetComponent<Renderer>().material.shader = Shader.Find ("evnodor/Sprites/Black and white");
			}

			imageBG.visible = true;
			imageBG.ignoreMouse = false;
			imageBG.opacity = 1;

			imageBG.hitTestMap = Resources.Load("ho_atc_full/"+bg.name+".png.atc", typeof(TextAsset)) as TextAsset;
			imageBG.onMouseClick += FakeClick;
			imageBG.Show();
			imageBG.tag = "fake";
			imageZ -= 1;
		}

		//add pairs
        float pairZDifference = PAIRS_Z_OFFSET;
		bool generateCrystal = false;
		// The flag is reset before the pairs and flips once per copy, twice per texture. The first
		// copy of every pair is therefore always the black-and-white one on the left, and the
		// second always the colour one on the right.
		addToBW = false;
		foreach(Texture2D bg in pairsFiles) {
			generateCrystal = !generateCrystal;
            for (int j = 0; j < 2; j++) {
				addToBW = !addToBW;
                Sprite imageBG = Sprite.Create("pair_" + bg.name, Shader.Find("evnodor/Sprites/Normal"), bg);
                imageBG.transform.parent = Scene.CurrentScene.transform;
                imageBG.HotSpotToCenter();

				// The two copies are drawn from opposite halves of the screen, and no
				// CheckDistance spacing is applied in this mode.
				imageX = (addToBW) ? UnityEngine.Random.Range(OFFSET_LEFT, UI.middle.x) : UnityEngine.Random.Range(UI.middle.x, App.ScreenWidth - OFFSET_RIGHT);
				imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
				imageBG.transform.localPosition = new Vector3(imageX, imageY, pairZDifference);

				float pairsRotation = UnityEngine.Random.Range(0, 360);
                imageBG.transform.eulerAngles = new Vector3(0, 0, pairsRotation);
				float pairScale = UnityEngine.Random.Range(0.8f, 1);
                imageBG.transform.localScale = new Vector3(pairScale, pairScale, pairScale);

				if(addToBW) {
					imageBG.GetComponent<Renderer>().material.shader = Shader.Find ("evnodor/Sprites/Black and white");
				}

                imageBG.visible = true;
                imageBG.ignoreMouse = false;
                imageBG.opacity = 1;

				imageBG.hitTestMap = Resources.Load("ho_atc_full/"+bg.name+".png.atc", typeof(TextAsset)) as TextAsset;
				imageBG.tag = "pair";

				imageBG.onMouseClick += PairsClick;

				imageBG.Show();

                //Crystal Generator
				if(j==1 && generateCrystal) {
					GenerateCrystal(crystalsFiles, imageX, imageY, pairZDifference);	
				}
				
			}

			pairZDifference -= PAIRS_INTERVAL;
		}
	}

	/// <summary>
	/// BIG_SMALL PAIRS
	/// </summary>
	public static void GenerateBigSmall(List<string> groups, int fakeCount = 100, int pairsCount = 40, bool isMoving = false) {
		// Each texture makes four pieces, two at full scale and two at half scale, and gives two
		// matches. Hence pairsTotal is pairsCount * 2: 40 textures need 80 matches.
		InitValues(pairsCount*2);
        
		List<Texture2D> allFiles = new List<Texture2D>();
        List<Texture2D> pairsFiles = new List<Texture2D>();
		List<Texture2D> fakeFiles = new List<Texture2D>();
		List<Texture2D> crystalsFiles = new List<Texture2D>();

		if(isMoving) {
			piecesForMove = new List<Sprite>();
		}
		
		foreach(string tag in groups) {
			Debug.Log("grp "+tag);
        	foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_elements/"+tag)) {
            	allFiles.Add(tex);
        	}
		}

		//find pairs
        for (int i = 0; i < pairsCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            pairsFiles.Add(currentFile);
        }

        //find fakes
        for (int i = 0; i < fakeCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            fakeFiles.Add(currentFile);
        }

		//crystals
		foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_crystals/")) {
            crystalsFiles.Add(tex);
        }

		float imageX = UI.leftSide;
		float imageY = UI.bottomSide;
		float imageZ = -1;

		//add fakes
		foreach(Texture2D bg in fakeFiles) {
			Sprite imageBG = Sprite.Create("fake_"+bg.name, Shader.Find("evnodor/Sprites/Normal"), bg);
			imageBG.transform.parent = Scene.CurrentScene.transform;
			imageBG.HotSpotToCenter();

			imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
		    imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
			imageBG.transform.localPosition = new Vector3(imageX, imageY, imageZ);

			float fakeRotation = UnityEngine.Random.Range(0, 360);
            imageBG.transform.eulerAngles = new Vector3(0, 0, fakeRotation);

			float fakeScale = UnityEngine.Random.Range(0.8f, 1);
            imageBG.transform.localScale = new Vector3(fakeScale, fakeScale, fakeScale);

			imageBG.visible = true;
			imageBG.ignoreMouse = false;
			imageBG.opacity = 1;

			imageBG.hitTestMap = Resources.Load("ho_atc_full/"+bg.name+".png.atc", typeof(TextAsset)) as TextAsset;
			imageBG.onMouseClick += FakeClick;
			imageBG.Show();
			imageBG.tag = "fake";

			if(isMoving) {
				piecesForMove.Add(imageBG);
			}

			imageZ -= 1;
		}

		//add pairs
        float pairZDifference = PAIRS_Z_OFFSET;
		bool generateCrystal = false;
		foreach(Texture2D bg in pairsFiles) {
			generateCrystal = !generateCrystal;
			// One list serves all four copies of a texture, so each copy lies at least 200 from
			// the other three. Its depth varies by 5 between the two halves of the loop, which
			// CheckDistance also counts.
			List<Vector3> tempList = new List<Vector3>();
			for(int i = 0; i < 2; i++) {
				for (int j = 0; j < 2; j++) {
					Sprite imageBG = Sprite.Create("pair_" + bg.name, Shader.Find("evnodor/Sprites/Normal"), bg);
					imageBG.transform.parent = Scene.CurrentScene.transform;
					imageBG.HotSpotToCenter();

					imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
					imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
					if(!CheckDistance(new Vector3(imageX, imageY, pairZDifference), tempList)) {
						while(!CheckDistance(new Vector3(imageX, imageY, pairZDifference), tempList)) {
							imageX = UnityEngine.Random.Range(OFFSET_LEFT , App.ScreenWidth - OFFSET_RIGHT);
							imageY = UnityEngine.Random.Range(OFFSET_BOTTOM , App.ScreenHeight - OFFSET_TOP);
						}
					}
					tempList.Add(new Vector3(imageX, imageY, pairZDifference));
					imageBG.transform.localPosition = new Vector3(imageX, imageY, pairZDifference);

					float pairsRotation = UnityEngine.Random.Range(0, 360);
					imageBG.transform.eulerAngles = new Vector3(0, 0, pairsRotation);
					// j == 0 makes the big copy at scale 1 and j == 1 the small copy at 0.5.
					// BigSmallClick needs one of each.
					float pairScale = (j==0)? 1 : 0.5f;
					imageBG.transform.localScale = new Vector3(pairScale, pairScale, pairScale);

					imageBG.visible = true;
					imageBG.ignoreMouse = false;
					imageBG.opacity = 1;

					imageBG.hitTestMap = Resources.Load("ho_atc_full/"+bg.name+".png.atc", typeof(TextAsset)) as TextAsset;
					imageBG.tag = "pair";

					imageBG.onMouseClick += BigSmallClick;

					imageBG.Show();

					if(isMoving) {
						piecesForMove.Add(imageBG);
					}

					//Crystal Generator
					if(j==0 && generateCrystal) {
						GenerateCrystal(crystalsFiles, imageX, imageY, pairZDifference);	
					}
				}

				// Depth drops after each big and small couple, so one texture uses two depths,
				// such as -300 and -305.
				pairZDifference -= PAIRS_INTERVAL;
			}
			
		}

		if(isMoving) {
            movingCoroutine = MoveRandomPiece(piecesForMove);
			Scene.CurrentScene.StartCoroutine(movingCoroutine);
		}
	}

	/// <summary>
	/// Like PairsClick, with one more condition: the Sprite scale values of the two pieces must
	/// differ. In the generator's layout that means a big copy with a small one. Any big copy
	/// matches any small copy of the same texture, not only the copy it was created with.
	/// </summary>
	static void BigSmallClick(MouseResponder mr) {
		Debug.Log("bigsmall click on "+mr.name);
		AudioSystem.PlaySound("ho/activate_"+UnityEngine.Random.Range(1,4), false);
		if(selectedSprite != null && selectedSprite.name == mr.name && selectedSprite != mr && selectedSprite.GetComponent<Sprite>().scale != mr.GetComponent<Sprite>().scale && !activeSprites.Contains(mr)) {
			activeSprites.Add(mr);
            shakeCoroutine = ShakePiece(mr);
            shakeCoroutineList.Add(shakeCoroutine);
            Scene.CurrentScene.StartCoroutine(shakeCoroutine);
			if(activeSprites.Count == 2) {
				mr.onMouseClick = null;
				mr.onMouseDown = null;
                if (shakeCoroutineList.Count > 0) {
                    foreach (IEnumerator ic in shakeCoroutineList) {
                        Scene.CurrentScene.StopCoroutine(ic);
                    }
                    shakeCoroutineList.Clear();
                }
                AudioSystem.PlaySound("ho/pair_find_1", false);
                pairsFound++;
				IngamePanel.instance.textPairsLeft = pairsTotal - pairsFound;
				Debug.Log("bigsmall "+pairsFound);

                AddPoints();
				selectedSprite = null;

                foreach (MouseResponder resp in activeSprites) {
                    resp.actionManager.RemoveAllActions();
					if(piecesForMove != null && piecesForMove.Contains(resp as Sprite)) {
						piecesForMove.Remove(resp as Sprite);
					}
					resp.RunAction(Actions.RotateTo.Create(0.2f, 0));
					// Both pieces are scaled to 1 on the way out, so the big and small copies fly
					// off at the same size.
					resp.RunAction(Actions.ScaleTo.Create(0.2f, 1));
					resp.RunAction(Actions.MoveTo.Create(0.2f, new Vector3(UI.middle.x, UI.middle.y, -800)));
                }
                List<MouseResponder> found = new List<MouseResponder>(activeSprites);
                Scene.CurrentScene.AddTimer(0.3f, delegate (Timer t) {
                    foreach (MouseResponder resp in found) {
                        resp.RunAction(Actions.MoveTo.Create(0.2f, new Vector3(UI.middle.x, UI.topSide+200, -800)));
                        Scene.CurrentScene.AddTimer(0.3f, delegate (Timer t2) {
                            if (pairsFound == pairsTotal) {
							    WinLevel();
						    }
						    activeSprites.Remove(resp);
						    resp.Destroy();

                        });
                    }					
				});


			}
		} else {
            if (shakeCoroutineList.Count > 0) {
                foreach (IEnumerator ic in shakeCoroutineList) {
                    Scene.CurrentScene.StopCoroutine(ic);
                }
                shakeCoroutineList.Clear();
            }
            activeSprites.Clear();
			if(selectedSprite != mr) {
				activeSprites.Add(mr);
				selectedSprite = mr;

                shakeCoroutine = ShakePiece(mr);
                shakeCoroutineList.Add(shakeCoroutine);
                Scene.CurrentScene.StartCoroutine(shakeCoroutine);
            } else {
				selectedSprite = null;
			}
		}
	}

	/// <summary>
	/// Stacks every copy at the screen centre, or in two heaps when isDouble is set, with no
	/// decoys. Pieces react to mouse down through HeapDown, so the player can drag pieces off the
	/// heap or tap them to match. With isBW the first copy of every texture uses the
	/// black-and-white shader.
	/// </summary>
	public static void GenerateHeap(List<string> groups, int pairsCount = 40, bool isDouble = false, bool isBW = false) {
		InitValues(pairsCount);
        
		List<Texture2D> allFiles = new List<Texture2D>();
        List<Texture2D> pairsFiles = new List<Texture2D>();
		List<Texture2D> crystalsFiles = new List<Texture2D>();
		// The numbers 0 to 2*pairsCount-1 are handed out at random without replacement as depth
		// slots, so every piece gets a unique depth and textures are interleaved through the heap.
		List<int> usedNumbers = new List<int>();
		for(int i = 0; i < pairsCount*2; i++) {
			usedNumbers.Add(i);
		}
								
		//find all
		foreach(string tag in groups) {
			Debug.Log("grp "+tag);
        	foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_elements/"+tag)) {
            	allFiles.Add(tex);
        	}
		}

		//find pairs
        for (int i = 0; i < pairsCount; i++) {
            int randomPosition = UnityEngine.Random.Range(0, allFiles.Count);
            Texture2D currentFile = allFiles[randomPosition];
            allFiles.Remove(currentFile);
            pairsFiles.Add(currentFile);
        }
		//crystals
		foreach (Texture2D tex in Resources.LoadAll<Texture2D>("ho_crystals/")) {
            crystalsFiles.Add(tex);
        }
		float imageX = UI.leftSide;
		float imageY = UI.bottomSide;		
		// Starting true and flipping before use, the flag gives crystals to the 2nd, 4th...
		// textures: 20 for 40 textures.
		bool generateCrystal = true;

		foreach(Texture2D bg in pairsFiles) {
			generateCrystal = !generateCrystal;
			for (int i = 0; i < 2; i++) {
				int randomIndex = UnityEngine.Random.Range(0, usedNumbers.Count);
                int currentIndex = usedNumbers[randomIndex];
                usedNumbers.Remove(currentIndex);
				// Depth is -5 * slot - 300. With 40 pairs the 80 slots map to depths from -300
				// down to -695.
				float pairZDifference = (-PAIRS_INTERVAL*currentIndex + PAIRS_Z_OFFSET);
				string shaderName = "evnodor/Sprites/Normal";
				if(isBW && i == 0) {
					shaderName = "evnodor/Sprites/Black and white";
				}
                Sprite imageBG = Sprite.Create("pair_" + bg.name, Shader.Find(shaderName), bg);
                imageBG.transform.parent = Scene.CurrentScene.transform;
                imageBG.HotSpotToCenter();

				if(!isDouble) {
					imageBG.transform.localPosition = new Vector3(UI.middle.x, UI.middle.y, pairZDifference);
				} else {
					if(i==0) {
						imageBG.transform.localPosition = new Vector3(HEAP_1_X, HEAP_1_Y, pairZDifference);
					} else {
						imageBG.transform.localPosition = new Vector3(HEAP_2_X, HEAP_2_Y, pairZDifference);
					}
				}

				float pairsRotation = UnityEngine.Random.Range(0, 360);
				imageBG.transform.eulerAngles = new Vector3(0, 0, pairsRotation);
				float pairScale = UnityEngine.Random.Range(0.8f, 1);
                imageBG.transform.localScale = new Vector3(pairScale, pairScale, pairScale);

                imageBG.visible = true;
                imageBG.ignoreMouse = false;
                imageBG.opacity = 1;               

				imageBG.hitTestMap = Resources.Load("ho_atc_full/"+bg.name+".png.atc", typeof(TextAsset)) as TextAsset;
				imageBG.tag = "pair";

				imageBG.onMouseDown += HeapDown;
				
				imageBG.Show();

                //Crystal Generator
				if(i==0 && generateCrystal) {
					// The crystal takes the piece's own pos and depth, so it sits in the heap with
					// that piece.
					GenerateCrystal(crystalsFiles, imageBG.pos.x, imageBG.pos.y, pairZDifference);	
				}
				
			}
		}
	}

	/// <summary>
	/// Uses the countdown timer as a stopwatch: the held time is the start value minus the current
	/// timeToFire. While tracking, the piece follows the pointer only after 0.1 s, clamped to the
	/// play rectangle. At the end, a hold shorter than 0.2 s is passed to PairsClick as a tap.
	/// Example: pressed at 300.00 and released at 299.85 gives 0.15 s, which counts as a tap, and
	/// the piece may already have moved a little.
	/// </summary>
	static void HeapDown(MouseResponder mr) {
		float trackStart = levelTimer.timeToFire;
		float heldTime = 0;
		AudioSystem.PlaySound("ho/heap_pick", false);
		App.TrackMouse(delegate(Vector2 p1) {
			heldTime = trackStart - levelTimer.timeToFire;
			if(heldTime > 0.1f) {
				// Dragging stops every shake so the piece being moved is not bobbing at the same
				// time.
				if(shakeCoroutineList.Count > 0) {
	                foreach(IEnumerator ic in shakeCoroutineList) {
	                    Scene.CurrentScene.StopCoroutine(ic);
	                }
	                shakeCoroutineList.Clear();
	            }
				float trackX = p1.x;
		        float trackY = p1.y;
		        if (trackX < OFFSET_LEFT) {
		            trackX = OFFSET_LEFT;
		        } else if (trackX > App.ScreenWidth - OFFSET_RIGHT) {
		            trackX = App.ScreenWidth - OFFSET_RIGHT;
		        }

		        if (trackY < OFFSET_BOTTOM) {
		            trackY = OFFSET_BOTTOM;
		        } else if (trackY > App.ScreenHeight - OFFSET_TOP) {
		            trackY = App.ScreenHeight - OFFSET_TOP;
		        }
		        // The piece keeps its own depth while dragged, so its place in the heap's stacking
		        // does not change.
		        mr.transform.position = new Vector3(trackX, trackY, mr.transform.position.z);

			}				
		}, delegate(Vector2 p2) {
			AudioSystem.PlaySound("ho/heap_put", false);
			heldTime = trackStart - levelTimer.timeToFire;
			// A longer hold is treated as a plain drag and leaves the selection unchanged.
			if(heldTime < 0.2f) {
				PairsClick(mr);
			}
			Debug.Log("time " +heldTime);
			
		});
	}

	/// <summary>
	/// A decoy click only moves the shake: it selects the decoy, or deselects it on a second click.
	/// It gives no points, and it leaves activeSprites unchanged; the next pair click then fails
	/// the name check and starts a fresh attempt.
	/// </summary>
	static void FakeClick(MouseResponder mr) {
        Debug.Log("fake click on "+mr.name);
		AudioSystem.PlaySound("ho/activate_"+UnityEngine.Random.Range(1,4), false);
        if(shakeCoroutineList.Count > 0) {
            foreach(IEnumerator ic in shakeCoroutineList) {
                Scene.CurrentScene.StopCoroutine(ic);
            }
            shakeCoroutineList.Clear();
        }
        if (selectedSprite != mr) {
            shakeCoroutine = ShakePiece(mr);
            shakeCoroutineList.Add(shakeCoroutine);
            Scene.CurrentScene.StartCoroutine(shakeCoroutine);
            selectedSprite = mr;
        } else {
            selectedSprite = null;
        }
	}

	/// <summary>
	/// Adds to stats.crystalsTotal for every crystal made, so InitValues must have zeroed the stats
	/// beforehand. Crystal textures are picked at random with repeats allowed. Crystals are never
	/// added to piecesForMove, so in moving levels a crystal stays where it was made when its piece
	/// moves away.
	/// </summary>
	static void GenerateCrystal (List<Texture2D> crystals, float imageX, float imageY, float pairZDifference) {
        stats.crystalsTotal++;
    	int rnd = UnityEngine.Random.Range(0, crystals.Count);
		Texture2D bg = crystals[rnd];
		Sprite imageBG = Sprite.Create("crystal_" + bg.name, Shader.Find("evnodor/Sprites/Normal"), bg);
		imageBG.transform.parent = Scene.CurrentScene.transform;
		imageBG.HotSpotToCenter();
		imageBG.transform.localPosition = new Vector3(imageX, imageY, pairZDifference + 1);
		
		float pairsRotation = UnityEngine.Random.Range(0, 360);
        imageBG.transform.eulerAngles = new Vector3(0, 0, pairsRotation);
        imageBG.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		imageBG.hitTestMap = Resources.Load("ho_crystals/" + bg.name + ".png.atc", typeof(TextAsset)) as TextAsset;
		imageBG.onMouseClick += CrystalClick;
		imageBG.Show();
	}

	/// <summary>
	/// The handler is cleared first, so a second click during the 0.3 s fly-away cannot count the
	/// crystal again. Example: with 9 crystals saved from earlier levels, the first crystal found
	/// makes 10, grants a hint and resets the counter to 0.
	/// </summary>
	static void CrystalClick(MouseResponder mr) {
		mr.onMouseClick = null;
		AudioSystem.PlaySound("ho/crystal_find_1", false);
		crystalsCount++;
        stats.crystalsFound++;

        if (crystalsCount == CRYSTALS_FOR_HINT) {
            hintsCount++;
            crystalsCount = 0;
            if (IngamePanel.instance != null) {
                IngamePanel.instance.textHintsCount = hintsCount;
				IngamePanel.BlinkHintReady();
            }            
        }
		IngamePanel.UpdateHintFillCrystals(crystalsCount, CRYSTALS_FOR_HINT);

		// The crystal flies to the hint button while shrinking to zero, and it is destroyed after
		// 0.3 s, when both 0.2 s actions have ended.
		mr.RunAction(Actions.MoveTo.Create(0.2f, new Vector3(IngamePanel.instance.m_hintButton.x, IngamePanel.instance.m_hintButton.y, -800)));
		mr.RunAction(Actions.ScaleBy.Create(0.2f, 0));


		Scene.CurrentScene.AddTimer(0.3f, delegate (Timer t2) {

			mr.Destroy();

		});
	}

	/// <summary>
	/// Every 0.4 s the piece moves 20 up and 20 back down, 0.2 s each way, so it returns to its
	/// place at the end of each cycle. The loop runs while mr is not null, which is why callers
	/// stop it through shakeCoroutineList.
	/// </summary>
	static IEnumerator ShakePiece(MouseResponder mr) {
		if(mr != null) {
			int shakeDistance = POINTS_FOR_PAIR;
	        Vector3 startPos = mr.transform.position;
	        while (mr != null) {
	            Actions.MoveBy moveUp = Actions.MoveBy.Create(0.2f, new Vector3(0, shakeDistance, 0));
	            Actions.MoveBy moveDown = Actions.MoveBy.Create(0.2f, new Vector3(0, -shakeDistance, 0));
                Actions.Repeat shakeRepeat = Actions.Repeat.Create(Actions.Sequence.Create(moveUp, moveDown), 1);
	            mr.RunAction(shakeRepeat);
	            yield return new WaitForSeconds(0.4f);
	        }
		}        
    }

	/// <summary>
	/// Once a second, one random piece from the shared list glides to a random point in the play
	/// rectangle over 0.5 s, keeping its depth. An empty list moves nothing but keeps the loop
	/// alive. The loop has no exit of its own.
	/// </summary>
	static IEnumerator MoveRandomPiece(List<Sprite> pieceList) {
		while(true) {
			int randomKey = UnityEngine.Random.Range(0, pieceList.Count);
			Sprite sp = null;
			if(pieceList.Count > 0 && randomKey < pieceList.Count) {
				sp = pieceList[randomKey];
			}
			if(sp != null) {
				int rndX = UnityEngine.Random.Range(OFFSET_LEFT, App.ScreenWidth - OFFSET_RIGHT);
				int rndY = UnityEngine.Random.Range(OFFSET_BOTTOM, App.ScreenHeight - OFFSET_TOP);
				sp.RunAction(Actions.MoveTo.Create(0.5f, new Vector3(rndX, rndY, sp.z)));
			}
			yield return new WaitForSeconds(1f);
		}		
	}

    ////////////////////////////////////////////////////////////////////////////
    /// 
    /// GENERATOR VALUES
    /// 
    ////////////////////////////////////////////////////////////////////////////

    static void InitValues(int pairsCount) {
		// Saved values are read through ToString and int.TryParse, and a value that does not parse
		// leaves the field at 0. hints_count has no else branch, so without the key hintsCount
		// keeps whatever value it already had.
		if (GameState.Has("score_total")) {
            int.TryParse(GameState.Get("score_total", 0).ToString(), out totalScore);            
        } else {
            totalScore = 0;
        }
        if (GameState.Has("hints_count")) {
            int.TryParse(GameState.Get("hints_count", 0).ToString(), out hintsCount);            
        }
        if (GameState.Has("crystals_count")) {
            int.TryParse(GameState.Get("crystals_count", 0).ToString(), out crystalsCount);
        } else {
            crystalsCount = 0;
        }
        pairsTotal = pairsCount;

		// The Timer component is added only when none exists. WinLevel sets the field to null, so
		// the next level adds a new one, and a restart without a win reuses the old one and calls
		// Init on it again.
		if(levelTimer == null) {
			levelTimer = Scene.CurrentScene.gameObject.AddComponent<Timer>();
		}
		if(LevelController.levelMode == LevelController.LevelMode.Heap) {
			// Both level modes pass LoseLevel as the callback for when the timer fires. Only the
			// base time differs, taken from the heap or the pairs attributes.
			levelTimer.Init(LevelController.heapAttributes.baseTime, LoseLevel);                
		} else {
			levelTimer.Init(LevelController.pairsAttributes.baseTime, LoseLevel);
		}		
		// Starting the combo clock at the level start means a first match within 5 s of the start
		// already counts as a combo.
		lastPairTime = levelTimer.timeToFire;
		if (IngamePanel.instance != null) {
			Scene.CurrentScene.AddTimer(0.1f, delegate (Timer t) { 
				IngamePanel.instance.textCurrentScore = 0;
				IngamePanel.instance.textHintsCount = hintsCount;
				IngamePanel.instance.textTotalScore = totalScore;
				IngamePanel.instance.textPairsLeft = pairsTotal;
				// The cast applies to timeToFire before the division. With 75.6 s left: (int)75.6
				// = 75, 75/60 = 1 and 75%60 = 15, giving "1:15". With 600 s left it gives "10:00".
				IngamePanel.instance.textTimeLeft = string.Format("{0}:{1:00}", (int) levelTimer.timeToFire/60, (int) levelTimer.timeToFire%60);
                IngamePanel.UpdateHintFillCrystals(crystalsCount, CRYSTALS_FOR_HINT);
			});            
        }

        currentScore = 0;
        pairsFound = 0;
		comboMultiplier = 1;

		stats.levelScore = 0;
		stats.levelTime = 0;
		stats.crystalsFound = 0;
		stats.crystalsTotal = 0;
		stats.totalCombos = 0;
		stats.longestCombo = 0;
		stats.comboScore = 0;
		stats.hintsUsed = 0;

		ShowPanel();
    }

	/// <summary>
	/// Opens the in-game panel and sets which of its parts are visible. The time label is hidden
	/// when the current profile's game type is Easy, and the skip button is always hidden here.
	/// </summary>
	static void ShowPanel() {
		Debug.Log("showpanel");
		IngamePanel.Show();
		if(IngamePanel.instance != null) {
			IngamePanel.instance.m_skipButton.Hide();
			IngamePanel.instance.m_hintButton.Show();
			IngamePanel.instance.m_hintFill.Show();
			IngamePanel.instance.m_helpButton.Show();
			IngamePanel.instance.m_returnButton.Show();
			IngamePanel.instance.m_textCurrentScore.Show();
			IngamePanel.instance.m_textHintsCount.Show();
			IngamePanel.instance.m_textLevelNumber.Show();
			IngamePanel.instance.m_textPairsLeft.Show();
			if(Profiles.current.options.gameType == GameType.Easy) {
				IngamePanel.instance.m_textTimeLeft.Hide();
			} else {
				IngamePanel.instance.m_textTimeLeft.Show();
			}
			IngamePanel.instance.m_textTotalScore.Show();
			IngamePanel.instance.m_panel1.Show();
			IngamePanel.instance.m_panel4.Show();
			IngamePanel.instance.m_panel5.Show();
			IngamePanel.instance.m_panel6.Show();
			IngamePanel.instance.m_panel7.Show();
		}
	}

	/// <summary>
	/// Several fly-off timers can call this for the last group. The null check makes every call
	/// after the first do nothing, because the first call sets levelTimer to null at its end.
	/// </summary>
	public static void WinLevel() {
        if (levelTimer == null) return;
        // Unity's Object.Destroy takes effect at the end of the frame, so levelTimer.timeToFire
        // can still be read further down.
        UnityEngine.Object.Destroy(levelTimer);
			GameState.Set("score_total", totalScore);
	        GameState.Set("hints_count", hintsCount);
	        GameState.Set("crystals_count", crystalsCount);			
			
			stats.levelScore = currentScore;
	        if(LevelController.levelMode == LevelController.LevelMode.Heap) {
				// Elapsed time is the base time minus the remaining time, truncated: with base 600
				// and 412.7 s left it is 600 - 412 = 188.
				stats.levelTime = LevelController.heapAttributes.baseTime - (int)levelTimer.timeToFire;
			} else {
				stats.levelTime = LevelController.pairsAttributes.baseTime - (int)levelTimer.timeToFire;
			}
			
			GameState.Set("stats_levelscore", stats.levelScore);
			GameState.Set("stats_leveltime", stats.levelTime);
			GameState.Set("stats_crystalsfound", stats.crystalsFound);
			Debug.Log("setting total crystals "+stats.crystalsTotal);
			GameState.Set("stats_crystalstotal", stats.crystalsTotal);
			GameState.Set("stats_totalcombos", stats.totalCombos);
			GameState.Set("stats_longestcombo", stats.longestCombo);
			GameState.Set("stats_comboscore", stats.comboScore);
			GameState.Set("stats_hintsused", stats.hintsUsed);
			Debug.Log("win!");
			App.LoadLevel("scene_endlevel");
			levelTimer = null;
	}

    /// <summary>
    /// Matches the signature of the timer callback handed to Timer.Init and forwards to the
    /// overload without parameters.
    /// </summary>
    static void LoseLevel (Timer timer) {
        LoseLevel();
    }

    static void LoseLevel() {
		Debug.Log("Lose!");
		// Shows the localized time_over message in a dialog. Its callback restarts the current
		// level, which runs a Generate method and so InitValues again.
		MessageDialog.DoShow("message_dialog", Localization.GetString("time_over", "common"), delegate(MessageDialog a){
			LevelController.RestartCurrentLevel();
		}, 14);
    }

	/// <summary>
	/// Refreshes the time label in the same m:ss format as InitValues. It does nothing before
	/// InitValues has created the timer or after WinLevel has cleared it.
	/// </summary>
	public static void Update() {
		if(levelTimer != null && IngamePanel.instance != null) {
			IngamePanel.instance.textTimeLeft = string.Format("{0}:{1:00}", (int) levelTimer.timeToFire/60, (int) levelTimer.timeToFire%60);
		}
		
	}

	public static void AddPoints() {
		int comboBonus = 0;
		// The timer counts down, so the previous value minus the current one is the elapsed time
		// in seconds since the last match.
		float timeDifference = lastPairTime - levelTimer.timeToFire;
		lastPairTime = levelTimer.timeToFire;
		
		Debug.Log("lastPairTime = "+timeDifference);
		if(timeDifference < COMBO_TIME) {
			stats.totalCombos++;
			Debug.Log("Combo!!");
			// The multiplier is read and then increased. Example: matches at timeToFire 300, 297,
			// 294 and 290 give bonuses of 10, 20 and 30, and the multiplier reaches 4. A later gap
			// of 5 s or more resets it to 1 with no bonus.
			comboBonus = (int)Mathf.Round(POINTS_FOR_PAIR*POINTS_COMBO_COEFFICIENT*(comboMultiplier++));
			if(comboBonus > MAX_COMBO_POINTS) {
				comboBonus = MAX_COMBO_POINTS;
			}
			stats.comboScore += comboBonus;
			// longestCombo stores the multiplier after the increase, so a chain of three quick
			// matches after the first records 4, the first match of the chain included.
			if(comboMultiplier > stats.longestCombo) {
				stats.longestCombo = comboMultiplier;
			}
		} else {
			comboMultiplier = 1;
		}
		Debug.Log("adding bonus "+comboBonus);
		// Both scores receive the 20 base points plus the bonus. The level score is saved on a win
		// and the total score is saved as score_total.
		currentScore +=  POINTS_FOR_PAIR + comboBonus;
		totalScore += POINTS_FOR_PAIR + comboBonus;        
        
        if (IngamePanel.instance != null) {
            IngamePanel.instance.textCurrentScore = currentScore;
            IngamePanel.instance.textTotalScore = totalScore;
        }
		
	}

    /// <summary>
    /// Returns a new texture holding the pixels inside _rect, or null with a warning when the
    /// rectangle does not lie entirely within the source. The rectangle's float fields are cut to
    /// integers. GetPixels requires a readable source texture.
    /// </summary>
    public static Texture2D CropTexture(Texture2D _source, Rect _rect) {
        
        if (_rect.x < 0 || _rect.y < 0 || _rect.width < 0 || _rect.x + _rect.width > _source.width || _rect.height < 0 || _rect.y + _rect.height > _source.height) {
            Debug.LogWarning("Crop is impossible! Crop _rect should be within _source rect");
            return null;
        }

        Color[] sourcePixels = _source.GetPixels((int)_rect.x, (int)_rect.y, (int)_rect.width, (int)_rect.height);
        Texture2D newTexture = new Texture2D((int)_rect.width, (int)_rect.height);
        newTexture.SetPixels(sourcePixels);
        // Apply uploads the copied pixels so the new texture can be drawn.
        newTexture.Apply();
        return newTexture;
    }

	/// <summary>
	/// Returns false when vec1 lies closer than MIN_DISTANCE (200) to any recorded point, depth
	/// included. A distance of exactly 0 is accepted. Example: (500, 500, -300) against (650, 600,
	/// -300) is about 180.3 apart, so the check fails and the caller draws a new position.
	/// </summary>
	static bool CheckDistance(Vector3 vec1, List<Vector3> coordsList) {
		foreach(Vector3 compare in coordsList) {
			float distance = Vector3.Distance(vec1, compare);
			if(distance > 0 && distance < MIN_DISTANCE) {
				Debug.Log("low distance "+distance);
				return false;
			}
		}
		return true;
	}
}
