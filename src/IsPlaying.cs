/// <summary>
/// 0 means playing, as Data stores it.
/// </summary>
public enum IsPlaying { yes, no }
