/// <summary>
/// Five kinds of environment, told apart only by their number.
/// </summary>
public enum EnvType
{
	kEnvType1,
	kEnvType2,
	kEnvType3,
	kEnvType4,
	kEnvType5
}
