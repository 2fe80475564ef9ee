/*
 * Reads level definitions from a scenario XML and turns the entry for one level number into shared
 * static settings that the gameplay scenes read. StartLevel is the entry point: it resets the
 * attribute objects with ResetLevelData, calls LoadLevelData, records the number in the current
 * profile and loads the scene that matches the parsed mode. LoadLevelData only overwrites values
 * that the matching XML node supplies, and it appends to the group lists, so the reset must come
 * first or the previous level's values carry over. LoadNextLevel and RestartCurrentLevel both work
 * out the level from the profile's stored lastLevel string.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Collections.Generic;

public class LevelController
{
	private const int LEVELS_COUNT = 91;
	private const int DEMO_LAST_LEVEL = 20;

    /// <summary>
    /// Set from the number of child nodes under levels on each LoadLevelData call. It stays 0 until
    /// the first load, and LoadNextLevel treats the level equal to it as the final one.
    /// </summary>
    public static int levelsCount = 0;
	public static int hintsCount = 0;

	/// <summary>
	/// Mode of the level last loaded. It chooses which attribute object below is filled and which
	/// scene StartLevel opens.
	/// </summary>
	public static LevelMode levelMode = LevelMode.Pairs;

	/// <summary>
	/// These objects are shared static state: gameplay code reads whichever one matches levelMode,
	/// and ResetLevelData returns most of their fields to defaults before each load.
	/// </summary>
	public static PairsAttributes pairsAttributes = new PairsAttributes();
    public static HeapAttributes heapAttributes = new HeapAttributes();
    public static PuzzleAttributes puzzleAttributes = new PuzzleAttributes();
	public static SlidersAttributes sliderAttributes = new SlidersAttributes();

	public class PairsAttributes
	{
		public int pairsCount;
		public int fakeCount;
		/// <summary>
		/// Holds one entry per character of the XML groups attribute, e.g. "abc" becomes "a", "b",
		/// "c". Loading appends to it, so the list relies on ResetLevelData to clear it.
		/// </summary>
		public List<string> groups = new List<string>();
		/// <summary>
		/// The default of 600 is also restored by ResetLevelData. The profile's gameType can
		/// replace or scale it after loading.
		/// </summary>
		public int baseTime = 600;
		public bool isMoving;

	}

	/// <summary>
	/// Heap levels use the same fields as pairs levels plus the two flags below, kept in a separate
	/// instance.
	/// </summary>
	public class HeapAttributes : PairsAttributes
	{
		public bool isDouble;
		public bool isBW;
	}
	
	public class PuzzleAttributes
	{
		public int number;
	}

	public class SlidersAttributes
	{
		public int number;
		/// <summary>
		/// Not read from the XML, so this default of 15 stays.
		/// </summary>
		public int pieces = 15;
	}
	
	/// <summary>
	/// The XML type attribute maps onto these values by the lowercase names in LoadLevelData's
	/// first switch.
	/// </summary>
	public enum LevelMode
	{
		Pairs = 1,
		Tripples = 2,
		TripplesPairs = 3,
		Halfs = 4,
		BlackWhite = 5,
        Heap = 6,
        Puzzle = 7,
		Sliders = 8,
		BigSmall = 9
	}

	private static Dictionary<string, int> hs;

	public static void LoadLevelData(int level)
	{
		// Loads the scenario, finds the level node whose number attribute equals level, and copies
		// its attributes into the static fields for its mode. Nodes whose number fails to parse
		// count as level 0.
		XmlDocument xml = new XmlDocument();

		// A scenario.xml one folder above the data path takes precedence over the copy bundled
		// under Resources/scenario/scenario.
		string path = Path.Combine (Application.dataPath, "../scenario.xml");

		if (File.Exists (path))
		{
			xml.Load (path);
		}
		else
		{
			TextAsset text = (TextAsset)Resources.Load ("scenario/scenario");
			xml.LoadXml (text.text);
		}

		XmlNode root = xml.SelectSingleNode ("game");
		XmlNode levelsNode = root.SelectSingleNode ("levels");

		if (levelsNode == null)
			Debug.Log("file reading error");


		Debug.Log("levelsNode count " + levelsNode.ChildNodes.Count);

		// Counts every child of levels, whatever its number attribute.
		levelsCount = levelsNode.ChildNodes.Count;

		foreach (XmlNode node in levelsNode.ChildNodes) 
		{

			int number = 0;
			int.TryParse(node.Attributes.GetNamedItem("number").Value, out number);

			// Only the first node with a matching number is used, because the break at the end of
			// the loop body stops the scan. If none matches, levelMode and the attributes keep the
			// values they had on entry.
			if (level != number)
				continue;


			string mode = node.Attributes.GetNamedItem("type").Value; 


			// An unknown type string is logged and leaves levelMode unchanged, so the attributes
			// read below follow the previous mode.
			switch (mode)
			{
				case "pairs": levelMode = LevelMode.Pairs; break;
				case "tripples": levelMode = LevelMode.Tripples; break;
				case "tripplespairs": levelMode = LevelMode.TripplesPairs; break;
				case "halfs": levelMode = LevelMode.Halfs; break;
				case "blackwhite": levelMode = LevelMode.BlackWhite; break;
				case "heap": levelMode = LevelMode.Heap; break;
				case "puzzle": levelMode = LevelMode.Puzzle; break;
				case "sliders": levelMode = LevelMode.Sliders; break;
				case "bigsmall": levelMode = LevelMode.BigSmall; break;
				default: Debug.LogError("unknown game mode " + mode); break;
			}

			switch (levelMode)
			{
				// Pairs falls through to the labels below, and these modes share every field of
				// pairsAttributes.
				case LevelMode.Pairs:

					case LevelMode.Tripples:
				case LevelMode.TripplesPairs:
				case LevelMode.BigSmall:


				if (node.Attributes.GetNamedItem("pairsCount") != null)
						int.TryParse(node.Attributes.GetNamedItem("pairsCount").Value, out pairsAttributes.pairsCount);

	                // A missing fakeCount or isMoving is reset explicitly to 0 or false, while a
	                // missing pairsCount or baseTime keeps its current value.
	                if (node.Attributes.GetNamedItem("fakeCount") != null)
	                    int.TryParse(node.Attributes.GetNamedItem("fakeCount").Value, out pairsAttributes.fakeCount);
	                else
	                    pairsAttributes.fakeCount = 0;

                    if (node.Attributes.GetNamedItem("baseTime") != null)
						int.TryParse(node.Attributes.GetNamedItem("baseTime").Value, out pairsAttributes.baseTime);

					if (node.Attributes.GetNamedItem("isMoving") != null)
						bool.TryParse(node.Attributes.GetNamedItem("isMoving").Value, out pairsAttributes.isMoving);
					else
						pairsAttributes.isMoving = false;

					if (node.Attributes.GetNamedItem("groups") != null)
					{
						string tmpGroups = node.Attributes.GetNamedItem("groups").Value;
						foreach (char c in tmpGroups.ToCharArray(0, tmpGroups.Length))
						{
							pairsAttributes.groups.Add (c.ToString ());
						}
					}

					break;

				case LevelMode.Halfs:
				case LevelMode.BlackWhite:

					if (node.Attributes.GetNamedItem("pairsCount") != null)
						int.TryParse(node.Attributes.GetNamedItem("pairsCount").Value, out pairsAttributes.pairsCount);

					if (node.Attributes.GetNamedItem("fakeCount") != null)
						int.TryParse(node.Attributes.GetNamedItem("fakeCount").Value, out pairsAttributes.fakeCount);
					else
						pairsAttributes.fakeCount = 0;

					if (node.Attributes.GetNamedItem("baseTime") != null)
						int.TryParse(node.Attributes.GetNamedItem("baseTime").Value, out pairsAttributes.baseTime);

					
					// Halfs and black-white levels never move, whatever the XML says.
					pairsAttributes.isMoving = false;

					if (node.Attributes.GetNamedItem("groups") != null)
					{
						string tmpGroups = node.Attributes.GetNamedItem("groups").Value;
						foreach (char c in tmpGroups.ToCharArray(0, tmpGroups.Length))
						{
							pairsAttributes.groups.Add (c.ToString ());
						}
					}

					break;
			// Heap fills its own instance. fakeCount and isMoving are forced off, and the two
			// flags default to false when they are missing.
			case LevelMode.Heap:

				if (node.Attributes.GetNamedItem("pairsCount") != null)
					int.TryParse(node.Attributes.GetNamedItem("pairsCount").Value, out heapAttributes.pairsCount);

				if (node.Attributes.GetNamedItem("baseTime") != null)
					int.TryParse(node.Attributes.GetNamedItem("baseTime").Value, out heapAttributes.baseTime);

				//fakecount set to 0

				heapAttributes.fakeCount = 0;

				//move set to falase
				heapAttributes.isMoving = false;

				if (node.Attributes.GetNamedItem("isDouble") != null)
					bool.TryParse(node.Attributes.GetNamedItem("isDouble").Value, out heapAttributes.isDouble);
				else
					heapAttributes.isDouble = false;

				if (node.Attributes.GetNamedItem("isBW") != null)
					bool.TryParse(node.Attributes.GetNamedItem("isBW").Value, out heapAttributes.isBW);
				else
					heapAttributes.isBW = false;

				if (node.Attributes.GetNamedItem("groups") != null)
				{
					string tmpGroups = node.Attributes.GetNamedItem("groups").Value;
					foreach (char c in tmpGroups.ToCharArray(0, tmpGroups.Length))
					{
				        heapAttributes.groups.Add (c.ToString ());
					}
				}

				break;


			// Puzzle and sliders take only the chapter attribute, stored as number. StartLevel
			// uses the puzzle one to pick the scene name.
			case LevelMode.Puzzle:
				
				if (node.Attributes.GetNamedItem("chapter") != null)
					int.TryParse( node.Attributes.GetNamedItem("chapter").Value, out puzzleAttributes.number);
	
				break;
			case LevelMode.Sliders:
				
				if (node.Attributes.GetNamedItem("chapter") != null)
					int.TryParse( node.Attributes.GetNamedItem("chapter").Value, out sliderAttributes.number);

				break;
			default:
				break;
			}
			
			break;
		}

		// Runs after the loop whether or not a level was found. gameType 0 replaces both base
		// times with 24 * 60 * 60 = 86400. gameType 2 cuts them by 20 percent, rounded, e.g. 600 -
		// 120 = 480. Other values leave them as loaded.
		switch(Profiles.current.options.gameType)
		{
			case 0:
				pairsAttributes.baseTime = 24 * 60 * 60;
				heapAttributes.baseTime = 24 * 60 * 60;
				break;
			case 2:
				pairsAttributes.baseTime -= Mathf.RoundToInt(pairsAttributes.baseTime * .2f);
				heapAttributes.baseTime -= Mathf.RoundToInt(heapAttributes.baseTime * .2f);
				break;
		}
	}

	/// <summary>
	/// Restores the mode and the pairs, heap, puzzle and slider values that LoadLevelData may fill.
	/// Heap's isDouble and isBW are left alone, since LoadLevelData sets them for every heap level.
	/// </summary>
	public static void ResetLevelData()
	{
        levelMode = LevelMode.Pairs;

		pairsAttributes.groups.Clear();
		pairsAttributes.baseTime = 600;
		pairsAttributes.fakeCount = 0;
		pairsAttributes.isMoving = false;
		pairsAttributes.pairsCount = 0;

	 	heapAttributes.groups.Clear ();
		heapAttributes.baseTime = 600;
		heapAttributes.fakeCount = 0;
		heapAttributes.isMoving = false;
		heapAttributes.pairsCount = 0;
		
		puzzleAttributes.number = 0;
		
		sliderAttributes.number = 0;
	}

	public static void StartLevel(int number)
	{
        ResetLevelData ();
		LoadLevelData (number);

		// Stored as a string, which LoadNextLevel and RestartCurrentLevel parse back.
		Profiles.current.lastLevel = number.ToString ();
			
		// Seven modes share one scene. Puzzle levels open a scene numbered by their chapter, e.g.
		// chapter 3 gives scene_puzzle_3.
		switch (levelMode)
		{
			case LevelMode.Pairs:
			case LevelMode.Tripples:
			case LevelMode.TripplesPairs:
			case LevelMode.Halfs:
			case LevelMode.BlackWhite:
			case LevelMode.Heap:
			case LevelMode.BigSmall:
			App.LoadLevel ("scene_pairs");
			break;

			case LevelMode.Puzzle:
			App.LoadLevel ("scene_puzzle_" + puzzleAttributes.number);
			break;
			
			case LevelMode.Sliders:
			App.LoadLevel("scene_sliders");
			break;

			default:
			break;
        }
	}

	/// <summary>
	/// Advances from the profile's last level. An unparsable value becomes 0, which starts level 1
	/// unless levelsCount is still 0. Reaching the level equal to levelsCount ends the game: the
	/// profile goes back to level 1, hints_count becomes 10 and the credits load. In the demo
	/// build, play stops after level 20.
	/// </summary>
	public static void LoadNextLevel()
	{
		int levelNumber = 0;  
		int.TryParse(Profiles.current.lastLevel, out levelNumber);

		if (levelNumber == levelsCount)
		{
			GameState.Set ("GAME_COMPLETE");
			Profiles.current.lastLevel = "1";
			GameState.Set("hints_count", 10f);
			App.LoadLevel ("credits");
		}
		else if (levelNumber == DEMO_LAST_LEVEL && App.DEMO)
		{
			App.LoadLevel ("demo_screen");
		}
		else
		{
			levelNumber++;
			StartLevel (levelNumber);
		}
	}

    /// <summary>
    /// Reloads the level stored in the profile through StartLevel, so its data is reset and read
    /// again.
    /// </summary>
    public static void RestartCurrentLevel ()
    {
        int levelNumber = 0;
        int.TryParse (Profiles.current.lastLevel, out levelNumber);

        StartLevel (levelNumber);
    }
}
