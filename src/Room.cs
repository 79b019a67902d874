/*
 * Plain data record for one generated room: grid cell x and y, depth n, index i, connection
 * direction codes, type and several flags; the constructor allocates directions.
 */
using System.Collections.Generic;

public class Room
{
    public enum RoomType
    {
        Empty,
        Normal,
        Start,
        Exit,
        Treasure,
        Arena,
        Secret
    }

    public int x;
    public int y;
    public int n;
    public int i;
    public bool doorWest;
    public bool doorNorth;
    public bool doorEast;
    public bool doorSouth;
    public List<int> directions;
    public RoomType type;
    public bool discovered;
    public bool visited;
    public bool showDoors;
    public bool left;

    public Room()
    {
        directions = new List<int>();
    }
}
