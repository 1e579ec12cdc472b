/*
 * Keeps a running chat log as one rich-text string and shows it in a Text inside a ScrollRect,
 * either in full or, when collapsed, only its newest line. Every AddLine overload appends to
 * chatText and calls ShowText, which picks what to display from isCollapsed and then scrolls to
 * the bottom. The collapse button starts an iTween height animation, and isCollapsed changes only
 * in the completion callbacks, which render again. OnSubmit echoes the input locally, then hands
 * the raw text to the registered submit delegates.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using UnityEngine.UI;

public class UIChatController : MonoBehaviour
{
    public delegate void OnSubmitDelegated(string message);
    [Header("Settings")]
    public int maxLineChars = 30;
    public Color localinputColor = Color.cyan;
    public int expandedHeight = 577;
    public int collapsedHeight = 184;
    public float animationTime = 1;

    [Header("Components")]
    public Text textComp;
    public InputField field;
    public Image currentCollapseIcon;
    public Image currentMuteIcon;
    public ScrollRect scrollRect;

    [Header("Assets")]
    public Sprite collapseIcon;
    public Sprite expandIcon;
    public Sprite muteIcon;
    public Sprite unmuteIcon;

    /// <summary>
    /// The whole log, each entry ending in a newline; it starts as null, which string concatenation
    /// treats as empty.
    /// </summary>
    private string chatText;
    private bool isCollapsed;
    private bool isMuted;
    private RectTransform rect;
    /// <summary>
    /// Multicast delegate built by AddOnSubmitDelegate and RemoveOnSubmitDelegate; null while
    /// nobody is registered.
    /// </summary>
    private OnSubmitDelegated onSubmitDelegates;

    public bool IsMuted {
        get { return isMuted; }
    		
    }

    private string localUsername = "You";
    public string LocalUsername {
        get { return localUsername; }
        set { localUsername = value; }
    }

    private void Start()
    {
        rect = gameObject.GetComponent<RectTransform>();

        CheckForNulls();

        if (field != null) { field.characterLimit = maxLineChars; }
        if (textComp != null) { textComp.text = chatText; }
    }

    public void AddLine(string newLine)
    {
        chatText += newLine + "\n";
        ShowText();
    }

    public void AddLine(string newLine, string name)
    {
        chatText += name + ": " + newLine + "\n";
        ShowText();
    }

    public void AddLine(string newLine, Color lineColor)
    {
        // Wraps the line in a rich-text color tag; ToHtmlStringRGBA gives eight hex digits, e.g.
        // Color.cyan yields <color=#00FFFFFF>.
        newLine = "<color=#" + ColorUtility.ToHtmlStringRGBA(lineColor) + ">" + newLine + "</color>";
        AddLine(newLine);
    }

    public void AddLine(string newLine, string name, Color lineColor)
    {
        newLine = "<color=#" + ColorUtility.ToHtmlStringRGBA(lineColor) + ">"
            + name + ": " + newLine + "</color>";
        AddLine(newLine);
    }

    private void ShowText()
    {
        if (textComp != null)
        {
            if (isCollapsed)
            {
                textComp.text = GetLastLine(chatText);
            }
            else
            {
                textComp.text = chatText;
            }

            GoScrollDown();
        }
    }

    private string GetLastLine(string text)
    {
        if (text != null && text != string.Empty)
        {
            string[] allLines = text.Split(new string[] { "\n" }, System.StringSplitOptions.None);
            // chatText always ends with a newline, so Split leaves an empty last element and the
            // newest line is the one before it: "a\nb\n" splits to ["a","b",""] and index 1
            // returns "b".
            return allLines[allLines.Length - 2];
        }

        return string.Empty;
    }

    private void Collapse()
    {
        if (rect != null)
        {
            GoDown();
        }
    }

    private void Expand()
    {
        if (rect != null)
        {
            GoUp();
        }
    }

    private void GoScrollDown() {
        // The first forced update lays out the new text so the content height is current before
        // the scrollbar moves; 0 is the bottom end of a bottom-to-top scrollbar, and the second
        // update applies the scroll this frame.
        Canvas.ForceUpdateCanvases();
        scrollRect.verticalScrollbar .value= 0f;
        Canvas.ForceUpdateCanvases();
    }
    private void GoDown()
    {
        // iTween calls SetHeight by name with each interpolated height, then calls OnCollapsed on
        // this GameObject when the tween ends.
        Hashtable h = new Hashtable();
        h.Add("from", expandedHeight);
        h.Add("to", collapsedHeight);
        h.Add("time", animationTime);
        h.Add("easetype", iTween.EaseType.easeInOutQuad);
        h.Add("onupdate", "SetHeight");
        h.Add("onupdatetarget", gameObject);
        h.Add("oncomplete", "OnCollapsed");
        h.Add("oncompletetarget", gameObject);

        iTween.ValueTo(gameObject, h);
    }

    private void GoUp()
    {
        Hashtable h = new Hashtable();
        h.Add("from", collapsedHeight);
        h.Add("to", expandedHeight);
        h.Add("time", animationTime);
        h.Add("easetype", iTween.EaseType.easeInOutQuad);
        h.Add("onupdate", "SetHeight");
        h.Add("onupdatetarget", gameObject);
        h.Add("oncomplete", "OnExpanded");
        h.Add("oncompletetarget", gameObject);

        iTween.ValueTo(gameObject, h);
    }

    void SetHeight(float value) {
        // Only the height changes; the current width is kept.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, value);
    }

    private void OnCollapsed() 
    {
        if (currentCollapseIcon != null && expandIcon != null) { currentCollapseIcon.sprite = expandIcon; }
        isCollapsed = true;
        ShowText();
    }

    private void OnExpanded() 
    {
        if (currentCollapseIcon != null && collapseIcon != null) { currentCollapseIcon.sprite = collapseIcon; }
        isCollapsed = false;
        ShowText();
    }

    /// <summary>
    /// isCollapsed keeps its old value until the tween's completion callback runs, so this ShowText
    /// renders the previous mode and OnCollapsed or OnExpanded renders the new one.
    /// </summary>
    public void OnCollapseButtonClicked() {

        if (isCollapsed) { Expand(); }
        else { Collapse(); }
        ShowText();
    }

    public void OnMuteButtonClicked() {
        isMuted = !isMuted;
        // While muted the button shows the unmute sprite.
        currentMuteIcon.sprite = isMuted? unmuteIcon: muteIcon;
    }

    public void OnSubmit() {
        string strSubmit = field.text;

        if (strSubmit != string.Empty) {
            // The local echo is added before the listeners run, and the field is cleared last.
            AddLine(strSubmit, localUsername, localinputColor);
            if (onSubmitDelegates != null) {
                onSubmitDelegates(strSubmit);
            }
            field.text = string.Empty;
        }        
    }

    private void CheckForNulls(){
        // Each missing reference is only reported; nothing is disabled and later calls still run.
        if (field == null) { TFUtils.TFLogError("There is not setted input field.", GetType()); }
        if (textComp == null) { TFUtils.TFLogError("There is not setted text zone.", GetType()); }
        if (currentCollapseIcon == null) { TFUtils.TFLogError("There is not setted currentCollapseIcon .", GetType()); }
        if (collapseIcon == null) { TFUtils.TFLogError("There is not setted collapseIcon.", GetType()); }
        if (expandIcon == null) { TFUtils.TFLogError("There is not setted expandIcon.", GetType()); }
        if (currentMuteIcon == null) { TFUtils.TFLogError("There is not setted currentMuteIcon.", GetType()); }
        if (muteIcon == null) { TFUtils.TFLogError("There is not setted muteIcon.", GetType()); }
        if (unmuteIcon == null) { TFUtils.TFLogError("There is not setted unmuteIcon.", GetType()); }

        if (rect == null) { TFUtils.TFLogError("Not found RectTransform", GetType()); }
    }
    public void AddOnSubmitDelegate(OnSubmitDelegated onSubmitDelegated) {
        onSubmitDelegates += onSubmitDelegated;
    }
    public void RemoveOnSubmitDelegate(OnSubmitDelegated onSubmitDelegated) {
        onSubmitDelegates -= onSubmitDelegated;
    }
}
