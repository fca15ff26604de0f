/// <summary>
/// Callback contract with one method, closedCallBack, taking no arguments.
/// </summary>
public interface GoogleCallBack
{
    void closedCallBack();
}
