/*
 * Shows a comic as two-page spreads loaded from Resources. Left, Right or the bumpers turn the
 * pages, and Action switches between a windowed and a fullscreen layout. OnEnable resets to the
 * windowed view at m_startPage and pushes the input handler, and OnDisable pops it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComicBookMenu : MonoBehaviour
{
    private const string m_comicbookPath = "GameContent/ComicBook/Page_{0}";
    private int m_currentPage;

    [SerializeField]
    private int m_pages;
    [SerializeField]
    private int m_startPage;

    [SerializeField]
    private RawImage m_leftPage;
    [SerializeField]
    private RawImage m_rightPage;
    [SerializeField]
    private RawImage m_leftPageFull;
    [SerializeField]
    private RawImage m_rightPageFull;

    [SerializeField]
    private RectTransform m_windowedComic;
    [SerializeField]
    private RectTransform m_fullscreenComic;

    bool m_fullscreen;

    void OnEnable()
    {
        m_fullscreen = false;
        m_windowedComic.gameObject.SetActive(true);
        m_fullscreenComic.gameObject.SetActive(false);
        m_currentPage = m_startPage;
        UpdatePage();

        GameManager.InputManager.PushInputHandler(OnInput, InputManager.Mode.Menu);
    }

    void OnDisable()
    {
        GameManager.InputManager.PopHandler(OnInput);
    }

    void OnInput()
    {
        if (FoMInput.GetButton(InputManager.ButtonType.Left, InputManager.ButtonState.Down) ||
            FoMInput.GetButton(InputManager.ButtonType.Bumper_Left, InputManager.ButtonState.Down))
        {
            PrevPage();
        }
        else if (FoMInput.GetButton(InputManager.ButtonType.Right, InputManager.ButtonState.Down) ||
            FoMInput.GetButton(InputManager.ButtonType.Bumper_Right, InputManager.ButtonState.Down))
        {
            NextPage();
        }
        else if (FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down))
        {
            ToggleFullScreen();
        }
    }

    void ToggleFullScreen()
    {
        if (m_fullscreen)
        {
            m_windowedComic.gameObject.SetActive(true);
            m_fullscreenComic.gameObject.SetActive(false);
            m_fullscreen = false;
        }
        else
        {
            m_windowedComic.gameObject.SetActive(false);
            m_fullscreenComic.gameObject.SetActive(true);
            m_fullscreen = true;
        }
    }

    /// <summary>
    /// Pages move two at a time and clamp to m_startPage and m_pages, and when the clamp leaves the
    /// page unchanged nothing is reloaded. Example: with start 1 and 9 pages the spreads are 1, 3,
    /// 5, 7 and 9, and NextPage at 9 clamps 11 back to 9 and does nothing.
    /// </summary>
    void PrevPage()
    {
        int prevPage = m_currentPage - 2;
        
        if (prevPage < m_startPage) prevPage = m_startPage;
        if (prevPage != m_currentPage)
        {
            m_currentPage = prevPage;
            UpdatePage();
        }
    }

    void NextPage()
    {
        int nextPage = m_currentPage + 2;

        if (nextPage > m_pages) nextPage = m_pages;
        if (nextPage != m_currentPage)
        {
            m_currentPage = nextPage;
            UpdatePage();
        }
    }

    /// <summary>
    /// The current page goes on the left and the next page number on the right. The windowed and
    /// fullscreen images get the same textures, so switching layout needs no reload. Resources.Load
    /// returns null when no texture exists at a path.
    /// </summary>
    void UpdatePage()
    {
        Texture2D tex = Resources.Load<Texture2D>(string.Format(m_comicbookPath, m_currentPage));
        m_leftPage.texture = tex;
        m_leftPageFull.texture = tex;
        Texture2D tex2 = Resources.Load<Texture2D>(string.Format(m_comicbookPath, m_currentPage + 1));
        m_rightPage.texture = tex2;
        m_rightPageFull.texture = tex2;
    }
}
