/*
 * Defines the Finished callback, which receives one bool flag.
 */
namespace Snake3D
{
	public delegate void Finished(bool finished);
}
