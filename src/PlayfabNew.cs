/// <summary>
/// Holds one news entry's id, content, display order and category, all read-only after
/// construction. The constructor turns the category text into the Type enum through GetType.
/// </summary>
public class PlayfabNew : object
{
    public enum Type
    {
        None,
        Error,
        Offer
    }

    #region Private members

    private int order;
    private Type category;
    private string id = string.Empty;
    private string content = string.Empty;

    #endregion

    #region Constructor

    public PlayfabNew(string id, string content, int order, string category)
    {
        this.id = id;
        this.content = content;
        this.order = order;
        this.category = GetType(category);
    }

    #endregion

    #region Getters

    public string Id
    {
        get { return id; }
    }

    public string Content
    {
        get { return content; }
    }

    public int Order
    {
        get { return order; }
    }

    public Type Category
    {
        get { return category; }
    }

    /// <summary>
    /// Matches the enum names without regard to case, so "offer" or "OFFER" both give Offer. Any
    /// other text, including an empty string, gives None. A null category throws, since Equals is
    /// called on it.
    /// </summary>
    private Type GetType(string category)
    {
        if (category.Equals(Type.Error.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
        {
            return Type.Error;
        }
        else if (category.Equals(Type.Offer.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
        {
            return Type.Offer;
        }
        else
        {
            return Type.None;
        }
    }

    #endregion
}
