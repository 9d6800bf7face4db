/// <summary>
/// Five kinds of power, told apart only by their number.
/// </summary>
public enum PowerType
{
	kType1,
	kType2,
	kType3,
	kType4,
	kType5
}
