/*
 * Holds an object's own style names, and StyleManager's child searches skip that object and its
 * descendants.
 */
using UnityEngine;

namespace I2.CSS
{
    [HelpURL("http://docs.vendor.example/assets/CSS_Styles_Manual/UICustomStyleComponent.html")]
    public class UI_CustomStyle : MonoBehaviour
	{
        public string[] Styles;
	}
}
