using Calleza.Enums;
using UnityEngine;

/// <summary>
/// A lobby page: LobbyPagesController lays the pages out side by side by pageType and shows the
/// active one.
/// </summary>
public interface ILobbyPageController
{
    PageType pageType { get; }
    Transform ViewTransform { get; }

    void ShowPage(bool flag);
}
