/*
 * Tile transform flags that can be combined bitwise.
 */
using System;

/// <summary>
/// They use bits 24–26, so bits 0–23 stay clear.
/// </summary>
[Flags]
public enum tk2dTileFlags
{
	None = 0x00000000,
	FlipX = 0x01000000,
	FlipY = 0x02000000,
	Rot90 = 0x04000000
}
