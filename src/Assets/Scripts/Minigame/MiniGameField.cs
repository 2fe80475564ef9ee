/*
 * Holds a rectangular minigame grid as two parallel arrays indexed [y, x]: integer cell types, and
 * the Cells_mg child objects that carry them. The grid is either generated with new child cells or
 * rebuilt by ReInit (also run in Start) from the Cells_mg children that exist, sized by their
 * largest coordinates. Row 0 is the top row while world y grows upward, so world-to-cell
 * conversions go through RevertCoordY. Movement helpers turn world positions and swipe deltas into
 * directions and neighbouring cells, and test whether a piece may step into a cell of a given
 * type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelsaZa
{
    public class Field_component : GameElement, IField
    {
        /// <summary>
        /// Grid size in cells. Only ReInit and GenerateMap set it, and Clear leaves it as is.
        /// </summary>
        protected int HEIGHT;
        protected int WIDTH;

        [SerializeField]
        private bool m_editable = true;

        [SerializeField]
        private bool m_showBlockedCells = true;

        /// <summary>
        /// Unity does not serialize two-dimensional arrays, so after a reload this is null even
        /// though the child cells survive. needReInit reports that state.
        /// </summary>
        [SerializeField]
        private int[,] m_map ;

        /// <summary>
        /// World-space rectangle of the field collider, filled by Init. Every world-to-cell
        /// conversion is measured from its minimum corner.
        /// </summary>
        protected Rect bounds;

        private Cells_mg[,] m_cells;

        public int height { get { return HEIGHT; } }

        public int width { get { return WIDTH; } } 

        /// <summary>
        /// Valid only after the counts have been set by ReInit or GenerateMap and the bounds by
        /// Init.
        /// </summary>
        public float cellHeight { get { return (bounds.yMax - bounds.yMin) / HEIGHT; } }

        public float cellWidth { get { return (bounds.xMax - bounds.xMin) / WIDTH; } }

        public int[,] map { get { return m_map; } }

        public virtual int this[int yPos, int xPos]
        {
            get
            {
                // An out-of-range position logs and returns -1, the same value ReInit stores for
                // grid slots that have no cell object.
                if (IsInBounds(new Point(xPos, yPos)))
                {
                    return m_map[yPos, xPos];
                }
                Debug.Log("BadPos: Not In Bounds!!!");
                return -1;
            }
            set
            {
                if (IsInBounds(new Point(xPos, yPos)))
                {
                    // The cell object's type is written before the map, so the slot must hold a
                    // Cells_mg. ReInit leaves empty slots null.
                    m_cells[yPos, xPos].type = value;
                    m_map[yPos, xPos] = value;
                }
                else
                {
                    Debug.Log("BadPos: Not In Bounds!!!");
                }
            }
        }

        public virtual int this[Point pos]
        {
            // Point is (x, y) while the array is [y, x], so the order is swapped here.
            get { return this[pos.y, pos.x]; }
            set { this[pos.y, pos.x] = value; }
        }

        public Rect rect { get { return bounds; } }

        public Vector3 size
        {
            get { return GetComponent<BoxCollider>().size; }
            set { GetComponent<BoxCollider>().size = value; }
        }

        public bool needReInit { get { if (m_map == null && this.GetObjects<Cells_mg>(false).Count > 0) return true; return false; } }

        public Cells_mg[,] Cells { get { return m_cells; } }

        public bool editable { get { return m_editable; } }

        public virtual void Init(BoxCollider collider)
        {
            // Built from the collider's world-space bounds, so the object's position and scale are
            // included.
            bounds = new Rect(collider.bounds.min.x, collider.bounds.min.y, collider.bounds.size.x, collider.bounds.size.y);
        }

        public int RevertCoordY(int val)
        {
            // Flips a row index between top-down grid order and bottom-up world order. Example:
            // with HEIGHT 5, row 0 maps to 4 and row 4 maps to 0. Applying it twice returns the
            // input.
            return (HEIGHT - 1) - val;
        }

        public Vector3 GetNearestPos(Point coord)
        {
            // Returns the centre of the cell in world space, with each coordinate truncated to an
            // int and z fixed at -100. Example: bounds starting at (0, 0), 100 by 100 cells,
            // HEIGHT 3, coord (1, 0): x = 100 + 50 = 150, and the reverted row 2 gives y = 200 +
            // 50 = 250.
            return new Vector3((int)(coord.x * cellWidth + bounds.xMin + cellWidth / 2), (int)(RevertCoordY(coord.y) * cellHeight + bounds.yMin + cellHeight / 2), -100);
        }

        public Vector2 PositionOnField(Vector3 tCurrentCoord)
        {
            return new Vector2(tCurrentCoord.x - bounds.xMin, tCurrentCoord.y - bounds.yMin);
        }

        public Point GetCoordByCenter(Vector3 tCurrentCoord)
        {
            Point point;
            point = new Point();
            // x is the position in cell widths from the left edge. A non-negative value truncates
            // to its column.
            float x = PositionOnField(tCurrentCoord).x / cellWidth;
            if (x >= 0)
            {
                point.x = (int)x;
            }
            // A position just left of the field would truncate to column 0, so it is forced to -1.
            // Further left, truncation gives -1 for -1.5 and -2 for -2.3.
            if (x < 0 && x > -1f)
            {
                point.x = -1;
            }
            if (x <= -1)
            {
                point.x = -(int)Mathf.Abs(x);
            }
            float y = PositionOnField(tCurrentCoord).y / cellHeight;
            if (y >= 0f)
            {
                point.y = (int)y;
            }
            if (y < 0f && y > -1f)
            {
                point.y = -1;
            }
            if (y <= -1f)
            {
                point.y = -(int)Mathf.Abs(y);
            }
            // The bottom-up row is flipped into grid order. Example: with HEIGHT 4, a point 0.3
            // cell heights above the bottom edge gives y = 0, which reverts to row 3.
            point.y = RevertCoordY(point.y);
            return point;
        }

        public bool IsInBounds(Point p)
        {
            return !(p.x >= WIDTH || p.x < 0 || p.y >= HEIGHT || p.y < 0);
        }

        public Point GetCoordByDir(Vector3 tCurrentCoord, Direction dir)
        {
            if (dir == Direction.Left)
            {
                // The probe point is shifted by half a cell plus 5 world units in the move
                // direction, then converted to a cell. Left and Down use FloorToInt, so a probe
                // past the low edge gives a negative, out-of-bounds index. Right and Up truncate,
                // since past the high edge they already exceed the count. Example: with cellWidth
                // 100 and field x 150, Left gives floor(95 / 100) = 0 and Right gives (int)(205 /
                // 100) = 2.
                return new Point(Mathf.FloorToInt((PositionOnField(tCurrentCoord).x - (cellWidth / 2 + 5)) / cellWidth), RevertCoordY((int)(PositionOnField(tCurrentCoord).y / cellHeight)));
            }
            if (dir == Direction.Right)
            {
                return new Point((int)((PositionOnField(tCurrentCoord).x + cellWidth / 2 + 5) / cellWidth), RevertCoordY((int)(PositionOnField(tCurrentCoord).y / cellHeight)));
            }
            if (dir == Direction.Up)
            {
                return new Point((int)(PositionOnField(tCurrentCoord).x / cellWidth), RevertCoordY((int)((PositionOnField(tCurrentCoord).y + cellHeight / 2 + 5) / cellHeight)));
            }
            if (dir == Direction.Down)
            {
                return new Point((int)(PositionOnField(tCurrentCoord).x / cellWidth), RevertCoordY(Mathf.FloorToInt((PositionOnField(tCurrentCoord).y - (cellHeight / 2 + 5)) / cellHeight)));
            }
            // Direction.None, or any other value, falls through to cell (0, 0).
            return new Point(0, 0);
        }

        /// <summary>
        /// Проверка возможности перехода в позицию по указанному направлению
        /// </summary>
        /// <param name="partPos"> позиция фишки</param>
        /// <param name="dir">Направление, в котором фишка хочет сделать шаг.</param>
        /// <param name="type">тип позиции</param>
        public bool IsAllowDirection(Vector3 partPos, Direction dir, int type)
        {
            Point loc = new Point(GetCoordByDir(partPos, dir).x, GetCoordByDir(partPos, dir).y);
            if (IsInBounds(loc))
            {
                // The target cell must be inside the grid and hold exactly the requested type. Any
                // other type refuses the move, including -1 for an empty slot.
                if (m_map[loc.y, loc.x] == type)
                    return true;
            }
            return false;
        }

        public Direction CurrDirection(Vector2 startPos, Vector2 nextPos, ref float distance)
        {
            float xMin = Mathf.Min(startPos.x, nextPos.x);
            float xMax = Mathf.Max(startPos.x, nextPos.x);
            float deltaX = xMax - xMin;

            float yMin = Mathf.Min(startPos.y, nextPos.y);
            float yMax = Mathf.Max(startPos.y, nextPos.y);
            float deltaY = yMax - yMin;

            // A movement under 0.1 on both axes counts as no direction and leaves distance
            // unchanged.
            if (deltaY < 0.1f && deltaX < 0.1f)
            {
                return Direction.None;
            }

            // The larger axis wins, and distance receives its absolute delta. Example: from (0, 0)
            // to (3, -5), deltaY 5 beats deltaX 3, giving Down with distance 5.
            if (deltaX > deltaY)
            {
                distance = deltaX;
                if (startPos.x > nextPos.x)
                {
                    return Direction.Left;
                }
                return Direction.Right;
            }
            else if (deltaX < deltaY)
            {
                distance = deltaY;
                if (startPos.y > nextPos.y)
                {
                    return Direction.Down;
                }
                return Direction.Up;
            }
            else
            {
                // Equal deltas on both axes are ambiguous, so this returns None without touching
                // distance.
                return Direction.None;
            }
        }

        public void ShowMap()
        {
            for (int i = 0; i < HEIGHT; i++)
            {
                string s = string.Empty;
                for (int j = 0; j < WIDTH; j++)
                {
                    // Rows print in array order, so the top grid row is logged first.
                    s = s + m_map[i, j] + " ";
                }
                Debug.Log(s);
            }
        }

        public void ReInit()
        {
            List<Cells_mg> cells = new List<Cells_mg>();

            // Bounds are refreshed from the collider before the grid is sized.
            Init(GetComponent<BoxCollider>());

            foreach (Cells_mg cell in this.GetObjects<Cells_mg>(false))
            {
                cells.Add(cell);
            }

            int maxX = 0;
            int maxY = 0;

            // The size comes from the largest cell coordinates, so cells at (0, 0) and (3, 2) give
            // a 4 by 3 grid. A cell at a negative position, such as the default (-1, -1), never
            // matches a slot and is ignored.
            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i].cellPos.x > maxX)
                {
                    maxX = cells[i].cellPos.x;
                }

                if (cells[i].cellPos.y > maxY)
                {
                    maxY = cells[i].cellPos.y;
                }
            }


            WIDTH = maxX + 1;
            HEIGHT = maxY + 1;

            int w = maxX + 1;
            int h = maxY + 1;

            m_cells = new Cells_mg[h, w];

            for (int yy = 0; yy < h; yy++)
            {
                for (int xx = 0; xx < w; xx++)
                {
                    // Each slot takes the first child whose cellPos matches, so if two cells share
                    // a position the later ones are skipped. A slot with no matching cell stays
                    // null. The search is linear for each slot, so a rebuild costs cells times
                    // slots.
                    m_cells[yy, xx] = cells.Find((cell) => { return cell.cellPos == new Point(xx, yy); });
                }
            }

            m_map = new int[h, w];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // A slot without a cell gets -1 instead of a type.
                    m_map[y, x] = m_cells[y, x] != null ? m_cells[y, x].type : -1;
                }
            }
        }

        public void GenerateMap(int tWidth, int tHeight)
        {
            m_map = new int[tHeight, tWidth];

            HEIGHT = tHeight;
            WIDTH = tWidth;

            m_cells = new Cells_mg[tHeight, tWidth];

            // Each cell is an equal share of the field collider's local size. Example: a size of
            // 400 by 300 split 4 by 3 gives 100 by 100 cells.
            Vector3 cellSize = new Vector3(size.x / tWidth, size.y / tHeight, 10);
            Vector3 p = new Vector3(transform.position.x - size.x / 2 + cellSize.x / 2, transform.position.y - size.y / 2 + cellSize.y / 2, 10);

            for (int y = 0; y < tHeight; y++)
            {
                for (int x = 0; x < tWidth; x++)
                {
                    m_cells[y, x] = Cells_mg.Create(x, y);
                    m_cells[y, x].transform.parent = transform;
                    m_cells[y, x].size = cellSize;

                    // Columns run left to right and row 0 sits at the top. In the example above,
                    // row 0 is centred 100 units above the field centre and row 2 is 100 units
                    // below it. The map array stays all zeros, matching each new cell's default
                    // type of zero.
                    m_cells[y, x].transform.position = new Vector3(p.x + cellSize.x * x, transform.position.y + size.y / 2 - cellSize.y / 2 - cellSize.y * y, transform.position.z);
                }
            }
        }


        public override void Awake()
        {
            base.Awake();
        }

        public void OnDrawGizmos()
        {
            // cellSize divides the collider's local size the same way GenerateMap does.
            Vector3 cellSize = new Vector3(size.x / width, size.y / height, 10);

            Gizmos.color = Color.red;

            // Рисуем рамку поля
            Gizmos.DrawLine(new Vector3(transform.position.x + size.x / 2, transform.position.y + size.y / 2),   // 1-ая вершина
                                new Vector3(transform.position.x + size.x / 2, transform.position.y - size.y / 2));  // 2-ая вершина

            Gizmos.DrawLine(new Vector3(transform.position.x + size.x / 2, transform.position.y + size.y / 2),   // 2-ая вершина
                                new Vector3(transform.position.x - size.x / 2, transform.position.y + size.y / 2));  // 3-ая вершина

            Gizmos.DrawLine(new Vector3(transform.position.x - size.x / 2, transform.position.y - size.y / 2),   // 3-ая вершина
                                new Vector3(transform.position.x + size.x / 2, transform.position.y - size.y / 2));  // 4-ая вершина

            Gizmos.DrawLine(new Vector3(transform.position.x - size.x / 2, transform.position.y - size.y / 2),   // 4-ая вершина
                                new Vector3(transform.position.x - size.x / 2, transform.position.y + size.y / 2));  // 1-ая вершина

            if (m_map != null)
            {
                Gizmos.color = Color.magenta;

                // Grid lines are drawn only once the map array exists. Each loop draws the inner
                // lines plus the left or bottom edge, which the frame already covers.
                for (int i = 0; i < width; i++)
                {
                    Gizmos.DrawLine(new Vector3(transform.position.x - size.x / 2 + cellSize.x * i, transform.position.y + size.y / 2),
                                   new Vector3(transform.position.x - size.x / 2 + cellSize.x * i, transform.position.y - size.y / 2));
                }

                for (int i = 0; i < height; i++)
                {
                    Gizmos.DrawLine(new Vector3(transform.position.x + size.x / 2, transform.position.y - size.y / 2 + cellSize.y * i),
                                   new Vector3(transform.position.x - size.x / 2, transform.position.y - size.y / 2 + cellSize.y * i));
                }

                if (m_showBlockedCells)
                {
                    for (int x = 0; x < width; x++)
                    {
                        for (int y = 0; y < height; y++)
                        {
                            // Gizmo rows count up from the bottom, so y is flipped to read the
                            // grid row, which is stored from the top.
                            if (map[RevertCoordY(y), x] != 0)
                            {
                                Gizmos.color = new Color(255, 0, 0, 250);
                                Gizmos.DrawCube(new Vector3(transform.position.x - size.x / 2 + cellSize.x / 2 + cellSize.x * x, transform.position.y - size.y / 2 + cellSize.y / 2 + cellSize.y * y), cellSize);
                            }
                        }
                    }
                }
            }
        }

        public void Clear()
        {
            // Cells are destroyed with DestroyImmediate, so removal also works in edit mode. The
            // loops use width and height, which Clear does not reset afterwards.
            if (m_cells != null && m_cells.Length > 0)
            {
                for (int i = width - 1; i >= 0; i--)
                {
                    for (int j = height - 1; j >= 0; j--)
                    {
                        if (m_cells[j, i] != null)
                            DestroyImmediate(m_cells[j, i].gameObject);
                    }
                }
            }
            m_cells = null; m_map = null;
        }

        public virtual void Start()
        {
            // At play start the grid is rebuilt from the child cells, replacing any array left
            // from editing.
            ReInit();
        }
    }
}
