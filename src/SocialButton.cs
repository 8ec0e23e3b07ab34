/*
 * Opens the inspector-set URL when the bound Go action fires.
 */
using UnityEngine;
using UnityWeld.Binding;

[Binding]
public class SocialButton : MonoBehaviour
{
    [SerializeField] private string _url;

    [Binding]
    public void Go()
    {
        Application.OpenURL(_url);
    }
}
