/// <summary>
/// Lighting modes: off, one main directional light, one main point light, or four point lights.
/// </summary>
public enum EchoLightType
{
	OFF,
	MAIN_DIRECTIONAL,
	MAIN_POINT,
	FOUR_POINT
}
