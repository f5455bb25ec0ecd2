/// <summary>
/// The test AntWorld.GetNearest applies to each registered ant.
/// </summary>
public delegate bool SearchByCondition(AntEntity ant);
