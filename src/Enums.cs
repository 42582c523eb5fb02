/*
 * Shared enumerations: level ids, the headings Player.Reset turns into steps, and the cube faces
 * plane.Render picks between.
 */
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;

namespace Snake3D
{
	public enum Levels
	{
		Empty,
		Level1,
		Level2,
		Level3,
		Level4,
		Level5
	}
	public enum Direction
	{
		Left,
		Right,
		Up,
		Down
	}
	public enum Side
	{
		Left,
		Right,
		Top,
		Bottom,
		Front,
		Back,
		All,
		AllButTop
	}
}
