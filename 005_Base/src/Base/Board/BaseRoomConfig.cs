/*
 * Defines fixed room layouts as 5×5 string grids, each read into door, hero and prop positions
 * when it is constructed. Every layout is then gathered into a lookup keyed by its ID, and Take2
 * draws two random layouts of a requested size from it. Subclasses only supply the literal grid,
 * ID, name and size; the size is set by hand and never checked against the grid. The direction
 * extensions map each of the eight board directions to a screen angle and a grid step, both using
 * a y axis that grows southward so the two agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Godot;

namespace Base.Board
{
	/// <summary>
	/// The constructor computes all derived positions from Config and stores them in readonly
	/// fields, so a config is fixed once built and an invalid grid fails construction.
	/// </summary>
	public abstract class BaseRoomConfig
	{
		public readonly string ID;
		public readonly string NameEN;
		public readonly RoomSize Size;
		/// <summary>
		/// Indexed as Config[x][y]: x picks the outer array (a row as written in the literals) and
		/// y the entry within it; null marks an open cell.
		/// </summary>
		public readonly string[][] Config;

		public readonly BoardLocation HeroLocation;
		public readonly BoardLocation PrimaryDoorLocation;
		public readonly BoardLocation[] SecondaryDoorLocations;
		/// <summary>
		/// Holds every non-null cell that is not "a", "c" or "hero", including "wall", "pillar",
		/// "barrel" and "empty", paired with its cell; each string becomes a CardDataID as written.
		/// </summary>
		public readonly (CardDataID, BoardLocation)[] Props;

		public BaseRoomConfig(string iD, string nameEN, RoomSize size, string[][] config)
		{
			this.ID = iD;
			this.NameEN = nameEN;
			this.Size = size;
			this.Config = config;

			IList<BoardLocation> secondaryDoorLocations = new List<BoardLocation>();
			IList<(CardDataID, BoardLocation)> propList = new List<(CardDataID, BoardLocation)>();
			// Sentinel outside the grid, built with CreateUnsafe while real cells use Create; the
			// checks after the scan compare against it to detect a missing hero or primary door.
			var tmpLocation = BoardLocation.CreateUnsafe(-1, -1);

			HeroLocation = tmpLocation;
			PrimaryDoorLocation = tmpLocation;

			// Reads exactly 5×5 cells, so a grid needs five rows of at least five entries or
			// indexing throws, and extra entries are ignored. If "a" or "hero" appears twice, the
			// later cell in row-major order wins. Example, L-Room: "a" at (1,4) becomes the
			// primary door, "c" at (2,4) the only secondary door and "hero" (4,1). The wall at
			// (3,3), barrels at (3,4) and (4,3) and "empty" at (4,4) become four props.
			for (int x = 0; x < 5; x++)
			{
				for (int y = 0; y < 5; y++)
				{
					if (Config[x][y] == "a")
					{
						PrimaryDoorLocation = BoardLocation.Create(x, y);
					}
					else if (Config[x][y] == "hero")
					{
						HeroLocation = BoardLocation.Create(x, y);
					}
					else if (Config[x][y] == "c")
					{
						secondaryDoorLocations.Add(BoardLocation.Create(x, y));
					}
					else if (Config[x][y] != null)
					{
						propList.Add((new CardDataID(Config[x][y]),
							BoardLocation.Create(x, y)));
					}
				}
			}

			this.SecondaryDoorLocations = secondaryDoorLocations.ToArray();
			this.Props = propList.ToArray();

			// A grid must have a hero, a primary door and at least one secondary door, or
			// construction throws a bare Exception. For the layouts built in BaseRoomConfigs, this
			// surfaces when that class is first used.
			if (HeroLocation == tmpLocation)
			{
				throw new Exception();
			}

			if (PrimaryDoorLocation == tmpLocation)
			{
				throw new Exception();
			}

			if (SecondaryDoorLocations.Length == 0)
			{
				throw new Exception();
			}
		}
	}

	public class BRCLargeRoom : BaseRoomConfig
	{
		public BRCLargeRoom() : base(
			iD: "roomLarge",
			nameEN: "Large Room",
			size: RoomSize.Large,
			config: new string[5][]
			{
				new string[5] {null, "c", "a", "c", null},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, "hero", null, null}
			}
		)
		{
		}
	}

	public class BRCArchwayRoom : BaseRoomConfig
	{
		public BRCArchwayRoom() : base(
			iD: "roomArchway",
			nameEN: "Archway Room",
			size: RoomSize.Large,
			config: new string[5][]
			{
				new string[5] {null, "c", "a", "c", null},
				new string[5] {null, null, null, null, null},
				new string[5] {null, "pillar", null, "pillar", null},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, "hero", null, null}
			}
		)
		{
		}
	}

	public class BRCHourglassRoom : BaseRoomConfig
	{
		public BRCHourglassRoom() : base(
			iD: "roomHourglass",
			nameEN: "Hourglass Room",
			size: RoomSize.Large,
			config: new string[5][]
			{
				new string[5] {null, "c", "a", "c", null},
				new string[5] {null, null, null, null, null},
				new string[5] {"wall", null, null, null, "wall"},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, "hero", null, null}
			}
		)
		{
		}
	}

	public class BRCLRoom : BaseRoomConfig
	{
		/// <summary>
		/// Its door markers sit in the last column rather than the first row, so doors are not tied
		/// to one edge of the grid.
		/// </summary>
		public BRCLRoom() : base(
			iD: "roomL",
			nameEN: "L-Room",
			size: RoomSize.Large,
			config: new string[5][]
			{
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, null, null, "a"},
				new string[5] {null, null, null, null, "c"},
				new string[5] {null, null, null, "wall", "barrel"},
				new string[5] {null, "hero", null, "barrel", "empty"}
			}
		)
		{
		}
	}

	public class BRCRoundRoom : BaseRoomConfig
	{
		public BRCRoundRoom() : base(
			iD: "roomRound",
			nameEN: "Round Room",
			size: RoomSize.Large,
			config: new string[5][]
			{
				new string[5] {"pillar", null, null, null, "pillar"},
				new string[5] {null, null, "c", null, null},
				new string[5] {null, null, "a", null, null},
				new string[5] {null, null, null, null, null},
				new string[5] {"barrel", null, "hero", null, "barrel"}
			}
		)
		{
		}
	}

	public class BRCSRoom : BaseRoomConfig
	{
		public BRCSRoom() : base(
			iD: "roomS",
			nameEN: "S-Room",
			size: RoomSize.Large,
			config: new string[5][]
			{
				new string[5] {"a", "c", null, null, null},
				new string[5] {"c", null, null, "barrel", "wall"},
				new string[5] {null, null, null, null, null},
				new string[5] {"wall", "barrel", null, null, null},
				new string[5] {null, null, null, "hero", null}
			}
		)
		{
		}
	}

	public class BRCBRoom : BaseRoomConfig
	{
		public BRCBRoom() : base(
			iD: "roomB",
			nameEN: "B-Room",
			size: RoomSize.Large,
			config: new string[5][]
			{
				new string[5] {null, "c", "a", null, null},
				new string[5] {null, null, null, "pillar", null},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, null, "pillar", null},
				new string[5] {null, "hero", null, null, null}
			}
		)
		{
		}
	}

	public class BRCArrowRoom : BaseRoomConfig
	{
		public BRCArrowRoom() : base(
			iD: "roomArrow",
			nameEN: "Arrow Room",
			size: RoomSize.Large,
			config: new string[5][]
			{
				new string[5] {"wall", "barrel", null, "c", "a"},
				new string[5] {null, null, null, null, "c"},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, null, null, "barrel"},
				new string[5] {null, "hero", null, null, "wall"}
			}
		)
		{
		}
	}

	public class BRCWideRoom : BaseRoomConfig
	{
		public BRCWideRoom() : base(
			iD: "roomWide",
			nameEN: "Wide Room",
			size: RoomSize.Medium,
			config: new string[5][]
			{
				new string[5] {"wall", "wall", "wall", "wall", "wall"},
				new string[5] {null, "c", "a", "c", null},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, "hero", null, null}
			}
		)
		{
		}
	}

	public class BRCSmallLRoom : BaseRoomConfig
	{
		public BRCSmallLRoom() : base(
			iD: "roomSmallL",
			nameEN: "Small L-Room",
			size: RoomSize.Medium,
			config: new string[5][]
			{
				new string[5] {"c", "a", "c", "wall", "wall"},
				new string[5] {null, null, null, "barrel", "wall"},
				new string[5] {null, null, null, "barrel", "barrel"},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, null, "hero", null}
			}
		)
		{
		}
	}

	public class BRCDiagonalRoom : BaseRoomConfig
	{
		public BRCDiagonalRoom() : base(
			iD: "roomDiagonal",
			nameEN: "Diagonal Room",
			size: RoomSize.Medium,
			config: new string[5][]
			{
				new string[5] {"empty", "barrel", null, "c", "a"},
				new string[5] {"pillar", null, null, null, "c"},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, null, null, "barrel"},
				new string[5] {null, "hero", null, "pillar", "empty"}
			}
		)
		{
		}
	}

	public class BRCARoom : BaseRoomConfig
	{
		public BRCARoom() : base(
			iD: "roomA",
			nameEN: "A-Room",
			size: RoomSize.Medium,
			config: new string[5][]
			{
				new string[5] {"wall", "c", "a", "c", "wall"},
				new string[5] {"pillar", null, null, null, "pillar"},
				new string[5] {null, null, "pillar", null, null},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, "hero", null, null}
			}
		)
		{
		}
	}

	public class BRCYRoom : BaseRoomConfig
	{
		public BRCYRoom() : base(
			iD: "roomY",
			nameEN: "Y-Room",
			size: RoomSize.Medium,
			config: new string[5][]
			{
				new string[5] {null, "c", "a", "c", null},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, null, null, null},
				new string[5] {"pillar", null, null, null, "pillar"},
				new string[5] {"wall", null, "hero", null, "wall"}
			}
		)
		{
		}
	}

	public class BRCERoom : BaseRoomConfig
	{
		public BRCERoom() : base(
			iD: "roomE",
			nameEN: "E-Room",
			size: RoomSize.Medium,
			config: new string[5][]
			{
				new string[5] {"c", "a", "c", null, null},
				new string[5] {null, null, null, "pillar", "wall"},
				new string[5] {null, null, null, null, null},
				new string[5] {null, null, null, "pillar", "wall"},
				new string[5] {null, "hero", null, null, null}
			}
		)
		{
		}
	}

	public class BRCTreeRoom : BaseRoomConfig
	{
		public BRCTreeRoom() : base(
			iD: "roomTree",
			nameEN: "Tree Room",
			size: RoomSize.Medium,
			config: new string[5][]
			{
				new string[5] {null, "c", "a", "c", null},
				new string[5] {null, "barrel", null, "barrel", null},
				new string[5] {null, null, null, null, null},
				new string[5] {"pillar", null, null, null, "pillar"},
				new string[5] {null, null, "hero", null, null}
			}
		)
		{
		}
	}

	/// <summary>
	/// The only Small layout, so Take2 with RoomSize.Small returns it with null as the second item.
	/// </summary>
	public class BRCSmallRoom : BaseRoomConfig
	{
		public BRCSmallRoom() : base(
			iD: "roomSmall",
			nameEN: "Small Room",
			size: RoomSize.Small,
			config: new string[5][]
			{
				new string[5] {"wall", "wall", "wall", "wall", "wall"},
				new string[5] {"wall", "c", "a", "c", "wall"},
				new string[5] {"wall", null, null, null, "wall"},
				new string[5] {"wall", null, null, null, "wall"},
				new string[5] {"wall", null, "hero", null, "wall"}
			}
		)
		{
		}
	}

	public static class BaseRoomConfigs
	{
		/// <summary>
		/// Every layout is constructed once, when the class is first used. ToDictionary throws on a
		/// repeated ID, so each subclass needs a unique ID. Eight layouts are Large, seven Medium
		/// and one Small.
		/// </summary>
		public readonly static IDictionary<string, BaseRoomConfig> Configs = new BaseRoomConfig[]
		{
			new BRCLargeRoom(),
			new BRCArchwayRoom(),
			new BRCHourglassRoom(),
			new BRCLRoom(),
			new BRCRoundRoom(),
			new BRCSRoom(),
			new BRCBRoom(),
			new BRCArrowRoom(),
			new BRCWideRoom(),
			new BRCSmallLRoom(),
			new BRCDiagonalRoom(),
			new BRCARoom(),
			new BRCYRoom(),
			new BRCERoom(),
			new BRCTreeRoom(),
			new BRCSmallRoom()
		}.ToDictionary(r => r.ID, r => r);

		/// <summary>
		/// Filters by size, orders the matches through Shuffle with the given random and keeps two.
		/// When fewer than two match, ElementAtOrDefault fills the missing places with null; a size
		/// with no layouts gives two nulls.
		/// </summary>
		public static (BaseRoomConfig, BaseRoomConfig) Take2(RoomSize size, MyRandom random)
		{
			var roomConfigs = Configs.Values.Where(c => c.Size == size).ToList()
				.Shuffle(random).Take(2);
			return (roomConfigs.ElementAtOrDefault(0), roomConfigs.ElementAtOrDefault(1));
		}
	}

	public static class BoardDirectionExtensions
	{
		/// <summary>
		/// Returns the angle in radians of the step from ToUnitVector, measured from east with
		/// positive angles turning toward south. For example, South gives +π/2 and NorthWest −3π/4,
		/// so results lie in (−π, π]. Any value outside the eight directions gives 0, the same as
		/// East.
		/// </summary>
		public static float ToRotation(this BoardDirection d)
		{
			switch (d)
			{
				case BoardDirection.North:
					return -Mathf.Pi / 2;
				case BoardDirection.NorthEast:
					return -Mathf.Pi / 4;
				case BoardDirection.East:
					return 0;
				case BoardDirection.SouthEast:
					return +Mathf.Pi / 4;
				case BoardDirection.South:
					return +Mathf.Pi / 2;
				case BoardDirection.SouthWest:
					return +Mathf.Pi / 2 + Mathf.Pi / 4;
				case BoardDirection.West:
					return +Mathf.Pi;
				case BoardDirection.NorthWest:
					return -Mathf.Pi / 2 - Mathf.Pi / 4;
				default:
					return 0;
			}
		}
		/// <summary>
		/// Gives the grid step for one move, with y growing southward. Diagonal steps change both
		/// axes by one, so their length is √2, not 1. Any other value gives Vector2.Zero.
		/// </summary>
		public static Vector2 ToUnitVector(this BoardDirection d)
		{
			switch (d)
			{
				case BoardDirection.North:
					return new Vector2(0, -1);
				case BoardDirection.NorthEast:
					return new Vector2(1, -1);
				case BoardDirection.East:
					return new Vector2(1, 0);
				case BoardDirection.SouthEast:
					return new Vector2(1, 1);
				case BoardDirection.South:
					return new Vector2(0, 1);
				case BoardDirection.SouthWest:
					return new Vector2(-1, 1);
				case BoardDirection.West:
					return new Vector2(-1, 0);
				case BoardDirection.NorthWest:
					return new Vector2(-1, -1);
				default:
					return Vector2.Zero;
			}
		}

		/// <summary>
		/// True only for the four directions whose ToUnitVector changes both coordinates.
		/// </summary>
		public static bool IsDiagonal(this BoardDirection d)
		{
			switch (d)
			{
				case BoardDirection.NorthEast:
				case BoardDirection.SouthEast:
				case BoardDirection.SouthWest:
				case BoardDirection.NorthWest:
					return true;
				default:
					return false;
			}
		}
	}
}
