/// <summary>
/// Direction of bullets spawned on a hit: along the surface normal, or the reflected incoming path.
/// </summary>
public enum BulletSpawnDirectionSetting
{
	Normal,
	Reflect
}
