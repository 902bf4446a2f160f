/// <summary>
/// The level pair of a unit, for Unit.GetLevelStringforUnitData.
/// </summary>
public class UnitData
{
	public int level;
	public int level_max;
}
