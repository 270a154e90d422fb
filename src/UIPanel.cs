/*
 * Base class for animated panels. OnInit, OnDefault and OnClickCerrar each play a named Animator
 * state, while OnCerrar deactivates the object directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanel : MonoBehaviour
{
    public Animator mAnimator;

    public virtual void OnInit()
    {
        mAnimator.Play("AbrirPanel");
    }

    public void OnDefault()
    {
        mAnimator.Play("DefaultPanel");
    }

    public void OnClickCerrar()
    {
        mAnimator.Play("CerrarPanel");
    }

    public void OnCerrar()
    {
        gameObject.SetActive(false);
    }
}
