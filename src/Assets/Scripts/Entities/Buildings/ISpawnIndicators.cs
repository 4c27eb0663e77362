/// <summary>
/// One method that spawns indicators, with no arguments or result.
/// </summary>
public interface ISpawnIndicators
{
	void SpawnIndicators();
}
