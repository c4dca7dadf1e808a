/*
 * Abstract base for scene controllers, where each subclass supplies Init. The protected properties
 * read AppController's models and adapters on every access rather than caching them, so they
 * follow replacements such as a new model from a Cortex/Axon switch. EnableAllMenuButtons resets
 * every nav button of the active menu to interactable light grey. SetActiveMenuButton then marks
 * one button as non-interactable and white.
 */
using RenveTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class SceneController : MonoBehaviour
{
    bool sceneInitialized = false;
    
    public abstract void Init();
    
    public bool SceneInitialized
    {
        get => sceneInitialized;
        set => sceneInitialized = value;
    }
    
    protected AppController appController
    {
        get => SingletonComponent<AppController>.instance;
    }

    // accesss to the appcontrollers axonmodel
    protected AxonModel axonModel
    {
        get => SingletonComponent<AppController>.instance.AxonModel;
    }
    
    protected CortexModel cortexModel
    {
        get => SingletonComponent<AppController>.instance.CortexModel;
    }

    // axon adapter
    protected AxonAdapter axonAdapter
    {
        get => SingletonComponent<AppController>.instance.AxonAdapter;
    }

    protected CortexAdapter cortexAdapter
    {
        get => SingletonComponent<AppController>.instance.CortexAdapter;
    }

    public virtual void Awake()
    {
        
    }

    public void EnableAllMenuButtons()
    {
        Button[] buttons;
        // The active product picks the menu: Cortex buttons when UseCortex is set, Axon buttons
        // otherwise.
        if (SingletonComponent<AppController>.instance.UseCortex)
        {
            buttons = SingletonComponent<CortexMenuBindings>.instance.allNavButtons;
        }
        else
        {
            buttons = SingletonComponent<MenuBindings>.instance.allNavButtons;
        }

        foreach (Button button in buttons)
        {
            button.interactable = true;
            // GetComponentsInChildren includes the button's own GameObject, so index 1 skips the
            // first Image found. A button with fewer than two Images throws here.
            Image image = button.GetComponentsInChildren<Image>()[1];
            image.color = new Color32(232, 232, 232, 255);

            Text text = button.GetComponentInChildren<Text>();
            text.color = new Color32(232, 232, 232, 255);
        }
    }
	
	public void OnScrollRectChanged(Vector2 value)
	{
		Debug.Log("OnScrollRectChanged: x:"+ value.x +", y:" + value.y);
	}
    
    public void SetActiveMenuButton(Button activeMenuButton)
    {
        // Resetting all buttons first leaves only the given button highlighted and disabled.
        EnableAllMenuButtons();
        activeMenuButton.interactable = false;
        Image image = activeMenuButton.GetComponentsInChildren<Image>()[1];

        image.color = new Color32(255, 255, 255, 255);

        Text text = activeMenuButton.GetComponentInChildren<Text>();
        text.color = new Color32(255, 255, 255, 255);
    }
}
