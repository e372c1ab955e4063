/// <summary>
/// Two modes, ScreenPoint and ViewportPoint, valued zero and one by default.
/// </summary>
public enum FollowModes
{
    ScreenPoint,
    ViewportPoint
}
