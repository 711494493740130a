namespace BranoVex.Util
{
    /// <summary>
    /// What PopupManager needs of a popup to queue, show, hide and close it with the back button.
    /// </summary>
    public interface IPopupController
    {
        bool isPopupShown { get; }

        void Show();
        void Hide();
        void OnAndroidBackButtonClicked();
    }
}
