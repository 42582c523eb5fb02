/// <summary>
/// Names seven timer operations, from Reset through three time readings.
/// </summary>
public enum DirectXTimer
{
    Reset,
    Start,
    Stop,
    Advance,
    GetAbsoluteTime,
    GetApplicationTime,
    GetElapsedTime
}
