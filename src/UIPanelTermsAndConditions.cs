/// <summary>
/// Terms panel whose back action shows the register panel and hides itself. Submitting does
/// nothing.
/// </summary>
public class UIPanelTermsAndConditions : UIFormPanel
{
    [UnityEngine.Header("Register Panel")]
    public UIPanelRegister panelRegister;

    public override void OnBack()
    {
        panelRegister.Show();
        Hide();
    }

    public override void OnSubmit()
    {
    }
}
