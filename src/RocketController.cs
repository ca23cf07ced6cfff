/*
 * The rocket types, as indices into Nation.rocketAmount and DecisionMapEntry.NumRocketsOfType:
 * cruise missiles (short range, also the interceptors), IRBMs (medium range) and ICBMs (long range).
 */
public static class RocketController
{
	public const int TYPE_CRUISE = 0;
	public const int TYPE_IRBM = 1;
	public const int TYPE_ICBM = 2;
}
