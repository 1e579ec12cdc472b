/// <summary>
/// This class is used to store the error title and message 
/// issued by Playfab when one error has occurred.
/// </summary>
public class PlayfabErrorData 
{

    #region Private members

    private string title;
    private string message;

    #endregion

    #region Constructor

    /// <summary>
    /// Both values go through the public setters, which accept null without checking.
    /// </summary>
    public PlayfabErrorData(string title, string message)
    {
        Title = title;
        Message = message;
    }

    #endregion

    #region Getters & Setters

    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    public string Message
    {
        get { return message; }
        set { message = value; }
    }

    #endregion

    #region Overriden methods

    public override string ToString()
    {
        // Formats as "(title - message)", for example "(Error - Timeout)".
        return "(" + Title + " - " + Message + ")";
    }

    #endregion
}
