/// <summary>
/// Called when a queued web request ends: errCode_p is ErrCode.DEFAULT when the server answered,
/// otherwise the failure (ErrCode), and result_p is the reply text.
/// </summary>
public delegate void RequestComplete(int errCode_p, string result_p);
