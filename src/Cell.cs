/// <summary>
/// Grid cell with x/y coordinates, solid/floor/door/occupied flags and a Room.
/// </summary>
public class Cell
{
	public int x, y;
	public bool solid;
	public bool floor;
	public bool door;
	public bool occupied;
	public Room room;
}
