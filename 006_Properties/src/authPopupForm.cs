using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Key-entry and demo dialog that DoLicencing shows when no valid key was found. OK (a key that
/// the key server accepted, or a demo with days left) lets the product start; Cancel closes it.
/// </summary>
internal class authPopupForm : Form
{
    private readonly Label mMessage;
    private readonly TextBox mKey;

    internal LicensingInfo.LicenceUIResult Result { get; private set; } = LicensingInfo.LicenceUIResult.Cancelled;

    public authPopupForm()
    {
        int daysLeft = LicensingInfo.DemoDaysLeft(false);

        Text = Application.ProductName;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;

        mMessage = new Label { AutoSize = true, MaximumSize = new Size(360, 0), Margin = new Padding(3, 3, 3, 10) };
        mMessage.Text = daysLeft > 0
            ? string.Format(GetLanguage.GetLicenceWindowLanguage("DemoDaysLeft"), daysLeft)
            : GetLanguage.GetLicenceWindowLanguage("DemoExpired");
        mKey = new TextBox { Width = 360 };

        var enterKey = new Button { Text = GetLanguage.GetLicenceWindowLanguage("EnterKey"), AutoSize = true };
        enterKey.Click += EnterKey_Click;
        var runDemo = new Button { Text = GetLanguage.GetLicenceWindowLanguage("RunDemo"), AutoSize = true, Enabled = daysLeft > 0 };
        runDemo.Click += RunDemo_Click;
        var cancel = new Button { Text = GetLanguage.GetLicenceWindowLanguage("Cancel"), AutoSize = true, DialogResult = DialogResult.Cancel };

        var buttons = new FlowLayoutPanel { AutoSize = true };
        buttons.Controls.AddRange(new Control[] { enterKey, runDemo, cancel });
        var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
        layout.Controls.AddRange(new Control[] { mMessage, mKey, buttons });
        Controls.Add(layout);

        AcceptButton = enterKey;
        CancelButton = cancel;
    }

    private void EnterKey_Click(object sender, EventArgs e)
    {
        if (LicensingInfo.CheckNewKey(mKey.Text.Trim()))
        {
            LicensingInfo.StoreKey();
            Result = LicensingInfo.LicenceUIResult.EnteredKey;
            DialogResult = DialogResult.OK;
            return;
        }

        string reason;
        if (LicensingInfo.LicenceType == LicenceType.Expired)
            reason = "KeyExpired";
        else if (LicensingInfo.LastKeyState == LicensingInfo.LicenceKeyState.NetworkError)
            reason = "KeyNetworkError";
        else if (LicensingInfo.LastKeyState == LicensingInfo.LicenceKeyState.WrongProduct)
            reason = "KeyWrongProduct";
        else if (LicensingInfo.LastKeyState == LicensingInfo.LicenceKeyState.TooManyUses)
            reason = "KeyTooManyUses";
        else
            reason = "KeyRefused";
        mMessage.Text = GetLanguage.GetLicenceWindowLanguage(reason);
    }

    private void RunDemo_Click(object sender, EventArgs e)
    {
        Result = LicensingInfo.LicenceUIResult.RunInDemo;
        DialogResult = DialogResult.OK;
    }
}
