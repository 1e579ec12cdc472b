/*
 * Fetches title news from PlayFab and keeps only the items tagged with the current language. Each
 * kept item becomes a PlayfabNew, and the list is sorted by order and stored in GlobalState before
 * OnNewsSuccess is raised. Failures go through the base error logging and then raise OnNewsFail.
 * Each item's metadata is packed into its title as underscore-separated fields: name, language,
 * order and link.
 */
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;
using System.Linq;

public class PlayfabNews : PlayfabManager {

    public PlayfabNews(bool inBackground = false) : base(inBackground)
    {

    }


    #region event manager

    public delegate void SuccessfulNewsHandler();
    public event SuccessfulNewsHandler OnNewsSuccess;

    public delegate void FailedNewsHandler();
    public event FailedNewsHandler OnNewsFail;

    #endregion

    #region public

    /// <summary>
    /// count caps how many items PlayFab returns before language filtering, so fewer than count may
    /// reach GlobalState.
    /// </summary>
    public void RetrieveNews(int count = 10)
    {
        GetTitleNewsRequest request = new GetTitleNewsRequest
        {
            Count = count
        };

        PlayFabClientAPI.GetTitleNews(request, (GetTitleNewsResult result) =>
        {
            List<TitleNewsItem> titleNewsByLanguage = FilterByLanguage(result.News, GlobalState.Instance.CurrentLanguage);
            List<PlayfabNew> news = Convert(titleNewsByLanguage);
            // OrderBy is a stable sort, so items with equal order keep the sequence PlayFab
            // returned.
            news = news.OrderBy(o => o.Order).ToList();
            HandleNewsSuccess("NEWS", "Title news retrieved successfully", news);
        }, (PlayFabError error) =>
        {
            HandleNewsFail("NEWS", "Error retrieving title news.", error.Error);
        }
        );
    }

    private void HandleNewsSuccess(string hashtag, string action, List<PlayfabNew> news)
    {
        // Passes a null id, so the stored PlayfabId is left untouched.
        HandleSuccess(hashtag, action, null);

        // The global list is replaced before subscribers are notified, so handlers already read
        // the new news.
        GlobalState.Instance.News = news;

        if (OnNewsSuccess != null)
            OnNewsSuccess();
    }

    private void HandleNewsFail(string hashtag, string action, PlayFabErrorCode errorCode)
    {
        HandleError(hashtag, action, errorCode);

        if (OnNewsFail != null)
            OnNewsFail();
    }

    #endregion

    #region private

    /// <summary>
    /// Keeps an item only when its second underscore field equals the language exactly.
    /// "Sale_en_2_shop" is kept for "en", and a title with no underscore is dropped.
    /// </summary>
    private List<TitleNewsItem> FilterByLanguage(List<TitleNewsItem> titleNews, string language)
    {
        List<TitleNewsItem> filtered = new List<TitleNewsItem>();
        foreach (TitleNewsItem titleNewItem in titleNews)
        {
            string[] pieces = titleNewItem.Title.Split('_');
            if (pieces.Length >= 2)
            {
                string newsLanguage = pieces[1];
                if (newsLanguage.Equals(language))
                {
                    filtered.Add(titleNewItem);
                }
            }
        }
        return filtered;
    }

    private List<PlayfabNew> Convert(List<TitleNewsItem> titleNews)
    {
        List<PlayfabNew> news = new List<PlayfabNew>();
        foreach (TitleNewsItem titleNewItem in titleNews)
        {
            string[] pieces = titleNewItem.Title.Split('_');
            // Items need at least four fields; kept items with only two or three are silently
            // skipped. "Sale_en_2_shop" gives title "Sale", order 2 and link "shop". The third
            // field must be an integer because int.Parse throws otherwise, and any fields after
            // the fourth are ignored.
            if (pieces.Length >= 4)
            {
                string title = pieces[0];
                string body = titleNewItem.Body;
                int order = int.Parse(pieces[2]);
                string url = pieces[3];

                PlayfabNew newsItem = new PlayfabNew(title, body, order, url);
                news.Add(newsItem);
            }
        }
        return news;
    }

    #endregion
}
