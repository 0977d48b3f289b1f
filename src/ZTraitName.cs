/// <summary>
/// Holds one trait name string, local_time_scale.
/// </summary>
public static class ZTraitName
{
	public  const string localTimeScale = "local_time_scale";
}
