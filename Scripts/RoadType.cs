/// <summary>
/// Eight kinds of road, told apart only by their number.
/// </summary>
public enum RoadType
{
	kType1,
	kType2,
	kType3,
	kType4,
	kType5,
	kType6,
	kType7,
	kType8
}
