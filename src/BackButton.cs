using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The back key: a stack of OnBack handlers. A close pops one handler (Back) and lasts until the
/// handler's Deactive calls Done; the key waits for it.
/// </summary>
public class BackButton : MonoBehaviour
{
    public static BackButton Instance;
    public bool canPress = true;
    [SerializeField]
    Exit exit;
    List<OnBack> handlers = new List<OnBack>();
    bool closing;
    // Set while the back key runs a handler's OnBack: that handler is popped already, so the first
    // Back(false) inside it is its own Close and pops nothing.
    bool ownClose;

    void Awake()
    {
        Instance = this;
    }

    public void SetUp(OnBack handler)
    {
        handlers.Add(handler);
    }

    public void Back(bool invoke)
    {
        if (ownClose)
        {
            ownClose = false;
            return;
        }
        closing = true;
        if (handlers.Count == 0)
            return;
        OnBack top = handlers[handlers.Count - 1];
        handlers.RemoveAt(handlers.Count - 1);
        if (invoke)
        {
            ownClose = true;
            top.OnBack();
            ownClose = false;
        }
    }

    public void Done()
    {
        closing = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && canPress && !closing)
        {
            if (handlers.Count > 0)
                Back(true);
            else
                exit.Active();
        }
    }
}
