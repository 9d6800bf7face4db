/// <summary>
/// Three headings: north, east and west, with no south.
/// </summary>
public enum Direction
{
	kNorth,
	kEast,
	kWest
}
