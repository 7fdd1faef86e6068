/*
 * Shows its own GameObject on Active and hides it on Close.
 */
using UnityEngine;

public class SignIn : MonoBehaviour
{
    public void Active()
    {
        gameObject.active = true;
    }

    public void Close()
    {
        gameObject.active = false;
    }
}
