/*
 * Marks one grid cell of a minigame field: a GameObject with a BoxCollider whose size doubles as
 * the cell size, an integer type and a fixed grid position. Create builds such a cell, and the
 * field reads cellPos and type from it. In the editor each cell draws its outline and, when its
 * type is non-zero, a filled red box.
 */
using UnityEngine;

public class Cells_mg : MonoBehaviourEx
{
    [SerializeField]
    private int m_type;

    [SerializeField]
    private Vector2 m_cellPos = new Vector2(-1f, -1f);

    public Vector3 size
    {
        get { return GetComponent<BoxCollider>().size; }
        set { GetComponent<BoxCollider>().size = value; }
    }

    public int type
    {
        get { return m_type; }
        set { m_type = value; }
    }

    /// <summary>
    /// The float coordinates are cast to int, which truncates toward zero.
    /// </summary>
    public Point cellPos { get { return new Point((int)m_cellPos.x, (int)m_cellPos.y); } }


    public static Cells_mg Create(int x, int y)
    {
        GameObject go = new GameObject("Cell[" + x + ":" + y + "]");
        go.AddComponent<Cells_mg>();
        // size reads and writes this collider through GetComponent, so every use of size needs a
        // BoxCollider on the same object.
        go.AddComponent<BoxCollider>();
        Cells_mg cell = go.GetComponent<Cells_mg>();
        cell.m_cellPos = new Vector2(x, y);
        return cell;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;

        // Рисуем рамку поля
        Gizmos.DrawLine(new Vector3(transform.position.x + size.x / 2, transform.position.y + size.y / 2, transform.position.z),   // 1-ая вершина
                            new Vector3(transform.position.x + size.x / 2, transform.position.y - size.y / 2, transform.position.z));  // 2-ая вершина

        Gizmos.DrawLine(new Vector3(transform.position.x + size.x / 2, transform.position.y + size.y / 2, transform.position.z),   // 2-ая вершина
                            new Vector3(transform.position.x - size.x / 2, transform.position.y + size.y / 2, transform.position.z));  // 3-ая вершина

        Gizmos.DrawLine(new Vector3(transform.position.x - size.x / 2, transform.position.y - size.y / 2, transform.position.z),   // 3-ая вершина
                            new Vector3(transform.position.x + size.x / 2, transform.position.y - size.y / 2, transform.position.z));  // 4-ая вершина

        Gizmos.DrawLine(new Vector3(transform.position.x - size.x / 2, transform.position.y - size.y / 2, transform.position.z),   // 4-ая вершина
                            new Vector3(transform.position.x - size.x / 2, transform.position.y + size.y / 2, transform.position.z));  // 1-ая вершина

        if (type != 0)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawCube(transform.position, size);
        }
    }

    /// <summary>
    /// The hit test is delegated to MeshCast with this cell's GameObject and the given mouse
    /// position.
    /// </summary>
    public bool Cast(Vector2 mousePos)
    {
        return MelsaZa.MG_Tool_Functions.MeshCast(this.gameObject, mousePos);
    }
}
