/*
 * Base controller for the mobile side menu. Every frame, Update sets open, closed and syncing
 * visuals from fields and shared state. It also turns a horizontal one-finger swipe into a step
 * through naviEntryActions. Each entry is the name of a public, parameterless method, which is
 * found by reflection on the runtime type and invoked. Subclasses fill that list in Awake, so its
 * order sets the swipe order.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using uGUIPanelManager;
using RenveTor;

public class NaviControllerM : MonoBehaviour
{

    private static NaviControllerM _instance;

    /// <summary>
    /// Minimum horizontal swipe distance in screen pixels, since Touch.position uses pixels.
    /// </summary>
    private int DRAG_THRESHOLD = 300;


    /// <summary>
    /// Names of public parameterless methods on the concrete subclass. The list must not be empty
    /// before a swipe is handled.
    /// </summary>
    protected List<string> naviEntryActions = new List<string>();

    public Button backButton;

    public Image naviContainer;
    public GameObject openNaviPanel;

    public GameObject closedNaviPanel;

    public Image naviEntries;

    public Text headlineLabel;

    private Vector2 startPos;
    public GameObject syncingImage;
    private Vector2 direction;
    private bool directionChosen;
    private int currentNaviIndex;
    private bool isNaviOpen;

    public bool IsNaviOpen
    {
        get
        {
            return isNaviOpen;
        }
        set
        {
            isNaviOpen = value;
        }
    }

    public void Update()
    {
        CheckNavigationState();
        CheckIfAppIsSyncing();


        CheckSwipeNavigation();
    }

    private void CheckSwipeNavigation()
    {
        if (Input.touchCount > 0)
        {
            // Only the first touch is tracked. Began records the start, Moved updates the offset
            // from it, and Ended marks the gesture for handling below.
            Touch touch = Input.GetTouch(0);

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    startPos = touch.position;
                    directionChosen = false;
                    break;
                case TouchPhase.Moved:
                    direction = touch.position - startPos;
                    break;
                case TouchPhase.Ended:
                    directionChosen = true;
                    break;
            }
        }

        if (directionChosen)
        {
            // A swipe with |x| below 300, for example 250 px, is dropped without moving the index.
            if (Mathf.Abs(direction.x) < DRAG_THRESHOLD)
            {
                directionChosen = false;
                return;
            }

            string navigationAction = string.Empty;

            if (direction.x < 0)
            {
                Debug.Log("dragged left");
                navigationAction = GetNextNaviAction();
            }
            else
            {
                Debug.Log("dragged right");
                navigationAction = GetPreviousNaviAction();
            }


            // GetType returns the subclass, so its methods are found. GetMethod returns null when
            // no public method has that name.
            MethodInfo methodInfo = this.GetType().GetMethod(navigationAction);
            methodInfo.Invoke(this, null);

            direction = Vector2.zero;
            directionChosen = false;

        }
    }

    /// <summary>
    /// Wraps around. With 8 entries, index 7 goes to 0.
    /// </summary>
    private string GetNextNaviAction()
    {
        if (currentNaviIndex == naviEntryActions.Count - 1)
        {
            currentNaviIndex = 0;
            
        }
        else
        {
            currentNaviIndex++;
        }

        return naviEntryActions[currentNaviIndex];
    }

    /// <summary>
    /// Wraps around. With 8 entries, index 0 goes to 7.
    /// </summary>
    private string GetPreviousNaviAction()
    {
        if (currentNaviIndex == 0)
        {
            currentNaviIndex = naviEntryActions.Count - 1;

        }
        else
        {
            currentNaviIndex--;
        }
        return naviEntryActions[currentNaviIndex];
    }

    /// <summary>
    /// Looked up lazily with FindObjectOfType, which also finds subclasses, and then cached.
    /// </summary>
    public static NaviControllerM instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<NaviControllerM>();
            }

            return _instance;
        }
    }

    private void CheckNavigationState()
    {
        if (isNaviOpen)
        {
            openNaviPanel.SetActive(true);
            closedNaviPanel.SetActive(false);
            naviEntries.gameObject.SetActive(true);
        }
        else
        {
            openNaviPanel.SetActive(false);

            // While closed, the closed-navigation panel is hidden only when the "Home" panel is in
            // the LOADED state.
            uGUIManagedPanel panel = uGUIManager.FindPanel("Home", false);
            if (panel != null && panel.panelState == PanelState.LOADED)
            {
                closedNaviPanel.SetActive(false);
            }
            else
            {
                closedNaviPanel.SetActive(true);
            }
            
            naviEntries.gameObject.SetActive(false);
        }
    }

    private void CheckIfAppIsSyncing()
    {
        // Reads the shared BD32_ARRAY struct every frame; engine_status 3 shows the syncing image.
        if (RenveTorProcess.BD32_ARRAY.engine_status == 3)
        {
            Debug.Log("BD32_ARRAY.engine_status == 3");
            syncingImage.SetActive(true);
        }
        else
        {
            syncingImage.SetActive(false);
        }
    }

    public void OnButtonOpenNaviClicked()
    {
       isNaviOpen = true;
    }

    public void OnButtonCloseNaviClicked()
    {
        HideNavi();
    }

    public void HideNavi()
    {
        isNaviOpen = false;
    }

    public void OnHomeButtonClick()
    {
         RenveTor.StartController.Instance.ShowStart();
    }


    public void OnResetClick()
    {
        uGUIManager.ShowPanel("ResetConfirmationM", true, false, false);
    }

    public void OnLoadButtonClick()
    {
        NaviControllerM.instance.HideNavi();
        uGUIManager.ShowPanel("LoadSettingsPopupM", true, false, false);
    }

    public void OnSaveButtonClick()
    {
        NaviControllerM.instance.HideNavi();
        uGUIManager.ShowPanel("SaveSettingsPopupM", true, false, false);
    }
}
