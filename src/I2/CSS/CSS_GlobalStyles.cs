/*
 * Applies named styles to scene objects chosen by filters. GlobalStyle walks every loaded scene
 * from its root objects downward and asks its root filter whether each transform matches. On a
 * match it hands the Styles names to StyleManager and counts the object as styled. A root filter
 * adds one demand to the base name and component checks: each of its child filters must be met by
 * some direct child.
 */
using UnityEngine;
using System;

namespace I2.CSS
{
	[Serializable]
	public class GlobalStyleFilter
	{
		public string NameFilter;
		public string[] IncludeComponents;
		public string[] ExcludeComponents;

		public virtual bool IsMatchingObject(Transform tr)
		{
			if (!string.IsNullOrEmpty(NameFilter) && !tr.name.Contains(NameFilter))
				return false;

			foreach (var cmp in IncludeComponents)
				if (!ContainsComponent(tr, cmp))
					return false;

			foreach (var cmp in ExcludeComponents)
				if (ContainsComponent(tr, cmp))
					return false;

			return true;
		}

		/// <summary>
		/// Compares against the end of the full type name, so "Image" matches UnityEngine.UI.Image
		/// and also UnityEngine.UI.RawImage.
		/// </summary>
		private bool ContainsComponent(Transform tr, string cmpType)
		{
			foreach (var cmp in tr.GetComponents(typeof(Component)))
				if (cmp.GetType().ToString().EndsWith(cmpType))
					return true;
			return false;
		}
	}

	[Serializable]
	public class GlobalStyleFilter_Root : GlobalStyleFilter
	{
		public GlobalStyleFilter[] Children;

		public override bool IsMatchingObject(Transform tr)
		{
			if (!base.IsMatchingObject(tr))
				return false;

			if ( Children!=null && Children.Length > 0)
			{
				// Every child filter must be met by at least one direct child, and several filters
				// may be met by the same child.
				foreach (var filter in Children)
				{
					bool foundObjectMatching = false;
					foreach (Transform child in tr)
					{
						if (filter.IsMatchingObject(child))
                        {
							foundObjectMatching = true;
                            break;
                        }
					}
					if (!foundObjectMatching)
						return false;
				}
			}

			return true;
		}
	}

	[Serializable]
	public class GlobalStyle
	{
		public string						Name;
		public string[]						Styles;
		public bool							ApplyToChildren;
		public GlobalStyleFilter_Root		Filter;

		public bool							StopOnCustomStyles = true;

		public int				ApplyStyleToOpenScenes()
		{
			int totalApplied = 0;

            var rootGOs = ListPool<GameObject>.Get();
            for (int i=0; i<UnityEngine.SceneManagement.SceneManager.sceneCount; ++i)
			{
				var scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
				if (scene.isLoaded)
				{
					rootGOs.Clear();
					scene.GetRootGameObjects(rootGOs);
					foreach (var go in rootGOs)
					{
						totalApplied += ApplyStylesToMatchingGO(go.transform);
					}
				}
			}

			ListPool<GameObject>.Release( rootGOs );

			return totalApplied;
		}

		private int ApplyStylesToMatchingGO(Transform root)
		{
			// When StopOnCustomStyles is set, an object carrying UI_CustomStyle is skipped
			// together with its whole subtree.
			if (StopOnCustomStyles && root.GetComponent<UI_CustomStyle>()!=null)
                return 0;
			
			int totalApplied = 0;
            if (Filter.IsMatchingObject(root))
            {
                if (StyleSkinData.sb_Log!=null)
					StyleSkinData.sb_Log.AppendFormat("Style '{0}' to Object '{1}'\n", Name, root.name );

                StyleManager.ApplyStyleByName(root, Styles);
				totalApplied++;

				// Without ApplyToChildren a match ends the descent, so nested objects that would
				// also match are left alone.
				if (!ApplyToChildren)
					return totalApplied;
            }

            foreach (Transform child in root)
                totalApplied+= ApplyStylesToMatchingGO( child );

			return totalApplied;
		}
	}
}
