/*
 * Applies named styles from CSS_Manager to a Transform, to its matching children, and to its
 * GameObject and components, setting their public properties and fields through reflection. Each
 * public entry borrows a pooled list of applied names that is shared along one styling chain.
 * ApplyStyle dispatches on whether the element is an object style or a list of style names. An
 * object style first applies its parents, then styles its filtered children, then sets its own
 * properties. Values are resolved through aliases and converted by the Converters array, which
 * LoadAllConverters has to fill before any property is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2.CSS
{
    	public static class StyleManager
	{
		delegate bool FnAllowObject( Transform tr );

		/// <summary>
		/// ConvertValue asks these in array order, and the first converter whose CanConvert returns
		/// true decides the result.
		/// </summary>
		public static CSS_ValueConverter[]           Converters = null;

		//=============================================================================
		public static int ApplyStyleByName(Transform targetGO, string[] styleNames)
		{
			// One list is shared across all names, so a style that an earlier name already
			// applied, for example as a parent, is counted but not applied again.
			List<string> appliedStyles = ListPool<string>.Get();
			int count = 0;
			foreach (string styleName in styleNames)
				count += ApplyStyleByName(targetGO, styleName, appliedStyles);
			ListPool<string>.Release(appliedStyles);
			return count;
		}

		//=============================================================================
		public static int ApplyStyleByName(Transform targetGO, string styleName)
		{
			List<string> appliedStyles = ListPool<string>.Get();
			int count = ApplyStyleByName(targetGO, styleName, appliedStyles);
			ListPool<string>.Release(appliedStyles);
			return count;
		}

		//=============================================================================
		static int ApplyStyleByName(Transform targetGO, string styleName, List<string> appliedStyles)
		{
			// A repeated name counts as success without reapplying it, which also ends cycles
			// where a style lists itself through its parents or values.
			if (appliedStyles.Contains(styleName)) return 1;

			var style = CSS_Manager.GetElement(styleName);
			if (style==null)
			{
				Debug.Log("Unable to find style '" + styleName + "' for object " + targetGO.name, targetGO);
				// Stop the styling process as this styles needs to be applied before the current one
				return 0;
			}
			// The name is recorded before applying, so any path that leads back to it stops at the
			// check above.
			appliedStyles.Add(styleName);
			return ApplyStyle(targetGO, style, appliedStyles);
		}

		//=============================================================================
		static int ApplyStyle(Transform targetGO, CSS_Element style, List<string> appliedStyles)
		{
			if (style is CSS_Object)
			{
				return ApplyStyleObject(targetGO, (CSS_Object)style, appliedStyles);
			}
			else
			if (style is CSS_Value)
			{
				return ApplyStyleValue(targetGO, (CSS_Value)style, appliedStyles);
			}
			else
			{
				Debug.LogErrorFormat("Unrecognized style type '{0}'", style.GetType());
				return 0;
			}
		}

		//=============================================================================
		static int ApplyStyleObject(Transform targetGO, CSS_Object style, List<string> appliedStyles)
		{
			int count = 0;

			// Apply the parents
			if (style.Parents!=null)
			{
				// Parents go onto the same target first, so this style's properties override
				// theirs. A missing parent returns 0 and skips children and properties, and parent
				// counts are not added.
				foreach (var parent in style.Parents)
					if (ApplyStyleByName(targetGO, parent, appliedStyles)==0)
						return 0;
			}

			// Find allowed children
			if (style.Children != null)
			{
				foreach (var child in style.Children)
				{
					var children = FindAllowedChildren(targetGO.transform, child);
					if (children != null)
						foreach (var tr in children)
						{
							if (tr == null)
								Debug.LogWarning("Unable to find children '" + child.Name + "' in object '" + targetGO.name + "'", targetGO);
							else
							{
                                // Each child gets a fresh list, so names already applied to the
                                // parent do not block the same styles on the child.
                                List<string> appliedChildStyles = ListPool<string>.Get();
                                count += ApplyStyle(tr, child.Value, appliedChildStyles);
								ListPool<string>.Release(appliedChildStyles);
							}
						}
				}
			}

			// Set properties
			bool appliedStyle = ApplyProperties(targetGO.gameObject, style);

			// Set properties in components
			var cmps = targetGO.GetComponents<Component>();
			// Every property is tried on the GameObject and on each component, including the
			// Transform, and is set wherever a matching public member exists.
			foreach (var cmp in cmps)
				appliedStyle |= ApplyProperties(cmp, style);

			// For example, two styled children plus at least one property set gives 3.
			return count + (appliedStyle ? 1 : 0);
		}

		//=============================================================================
		static int ApplyStyleValue(Transform targetGO, CSS_Value style, List<string> appliedStyles)
		{
			int count = 0; 
			// Values are style names applied in order. The first missing name returns 0 and drops
			// the running count, although the styles applied before it stay applied.
			foreach (var value in style.values)
			{
				// Apply each value
				int styled = ApplyStyleByName(targetGO, value, appliedStyles);

				if (styled==0)
					// Stop the styling process as this styles needs to be applied before the current one
					return 0;
				count += styled;
			}
			return count;
		}

		//=============================================================================
		static bool ApplyProperties(UnityEngine.Object cmp, CSS_Object style)
		{
			bool appliedAnything = false;
			// The |= always evaluates the call, so every property is attempted even after one has
			// succeeded.
			foreach (var prop in style.Properties)
				appliedAnything |= ApplyProperty(cmp, prop.Name, prop.Value);
			return appliedAnything;
		}

		//=============================================================================
		// recursively search the property and apply it to the fields
		static bool ApplyProperty(object cmp, string propertyName, object value)
		{
			var  type = cmp.GetType();
			// Only the first dot splits: "a.b.c" looks up "a" and recurses with "b.c".
			int  propertyPos = propertyName.IndexOf('.');

			while (true)
			{
				// If value is "A" and A is a CSS_Value with the single entry "B", then value
				// becomes "B" and the lookup repeats until it reaches a name that is not a
				// CSS_Value.
				var element = CSS_Manager.GetElement((string)value);
				var alias   = element as CSS_Value;
				if (alias == null)
					break;
                
                // An alias with zero entries or several entries is rejected, and the property is
                // left unset.
                if (alias.values.Count != 1)
                {
                    Debug.LogErrorFormat("CSS Element '{0}' is not a valid Alias", (string)value);
                    return false;
                }
                value = alias.values[0].ToString();
			}

			// Not Subproperty, the enter 'propertyName' refeers to a property of the components
			if (propertyPos<0)
			{
				// A public property is looked up before a field of the same name. A name that
				// matches neither falls through to return false.
				var p = type.GetProperty(propertyName);
				if (p != null)
				{
					object valueCorrecType  = ConvertValue(value, p.PropertyType, propertyName);
					if (valueCorrecType == null)
						return false;
					p.SetValue(cmp, valueCorrecType, null);
					return true;
				}

				var f = type.GetField(propertyName);
				if (f != null)
				{
					object valueCorrecType  = ConvertValue(value, f.FieldType, propertyName);
					if (valueCorrecType == null)
						return false;
					f.SetValue(cmp, valueCorrecType);
					return true;
				}
			}
			else
			{
				// Sub property <cmp prop>.<subProp>, wher <subProp> is a property/field within the <COMPONENT prop>
				string compPropName = propertyName.Substring(0, propertyPos);

				var p = type.GetProperty(compPropName);
				if (p != null)
				{
					// The member value is read, and the rest of the path is applied to it
					// recursively.
					var compValue = p.GetValue(cmp, null);
					if (compValue == null)
						return false;
					string subProperty = propertyName.Substring(propertyPos + 1);
					if (!ApplyProperty(compValue, subProperty, value))
						return false;
					
					// GetValue gives a boxed copy of a struct, such as a Color, so the changed
					// copy must be written back. Reference types were already changed in place.
					if (compValue.GetType().IsValueType)
						p.SetValue(cmp, compValue, null);
					return true;
				}

				var f = type.GetField(compPropName);
				if (f != null)
				{
					var compValue = f.GetValue(cmp);
					if (compValue == null)
						return false;
					string subProperty = propertyName.Substring(propertyPos + 1);
					if (!ApplyProperty(compValue, subProperty, value))
						return false;
					
					// The write-back works the same way as for properties above.
					if (compValue.GetType().IsValueType)
						f.SetValue(cmp, compValue);
					return true;
				}
			}

			return false;
		}

		//=============================================================================
		public static void LoadAllConverters()
		{
			// Every loaded assembly is scanned for non-abstract types that implement the
			// interface. Each one is created through its parameterless constructor, in assembly
			// and type enumeration order.
			Converters = 
				(from a in AppDomain.CurrentDomain.GetAssemblies()
                 from t in a.GetTypes()
                 where t.GetInterface("CSS_ValueConverter")!=null && !t.IsAbstract
                 select Activator.CreateInstance(t) as CSS_ValueConverter)
				.ToArray();
		}

		//=============================================================================
		static object ConvertValue(object value, Type type, string propName)
		{
			// A matching converter's result is returned as it is, even when it is null. Without a
			// match, a value that is already assignable is kept, and otherwise Convert.ChangeType
			// is used, which throws when no conversion exists.
			foreach (var converter in Converters)
			{
				if (converter.CanConvert(value, type))
					return converter.Convert(value, type, propName);
			}

			// If the converter is not found, rely on the default conversion
			if (!type.IsAssignableFrom(value.GetType()))
				value = System.Convert.ChangeType(value, type);
			return value;
		}

		//=============================================================================
		static IEnumerable<Transform> FindAllowedChildren(Transform root, CSS_Children filter)
		{
			// If filter has a name, get that child only
			if (!string.IsNullOrEmpty(filter.Name))
			{
				// A named child found by Find is yielded alone. If it is not found, the scan below
				// still runs, and IsChildAllowed then demands an exact name match.
				var child = root.Find(filter.Name);
				if (child != null)
				{
					yield return child;
					yield break;
				}
			}

			// A child that has UI_CustomStyle is skipped together with its whole subtree.
			foreach (Transform child in root)
			{
				// Ignore objects with the UI_CustomStyle, their children are 
				// already managed by those scripts
				if ( child.GetComponent<UI_CustomStyle>()!=null)
					continue;
				
				if (IsChildAllowed(child, filter))
					yield return child;

				// Depth-first order: each child is yielded before its own descendants.
				if (filter.SearchRecursive)
					foreach (var tr in FindAllowedChildren(child, filter))
						yield return tr;
			}
		}

		//=============================================================================
		static bool IsChildAllowed(Transform child, CSS_Children filter)
		{
			string childName = child.name;

			// Every check must pass, and a null or empty filter entry skips that check.
			if (!string.IsNullOrEmpty (filter.Name) && childName != filter.Name)
				return false;

			if (filter.Rules!=null)
				foreach (var rule in filter.Rules)
					if (!rule.AllowObject(child))
						return false;

			// The name comparisons are case-sensitive substring tests. A name needs at least one
			// of the Contains_Name words and none of the Exclude_Name words.
			if (filter.Contains_Name  != null && !StringContainsAny   (childName, filter.Contains_Name))
				return false;

			if (filter.Exclude_Name   != null && StringContainsAny    (childName, filter.Exclude_Name))
				return false;

			if (filter.Include_Component != null && !ObjectContainsComponent(child, filter.Include_Component))
				return false;

			if (filter.Exclude_Component != null &&  ObjectContainsComponent(child, filter.Exclude_Component))
				return false;

			return true;
		}

		//=============================================================================
		static bool StringContainsAny(string text, List<string> words)
		{
			foreach (string w in words)
				if (text.Contains(w))
					return true;
			return false;
		}

		//=============================================================================
		static bool ObjectContainsComponent(Transform tr, List<string> components)
		{
			foreach (var c in components)
			{
				// Components are looked up by type name.
				if (tr.GetComponent(c) != null)
					return true;
			}
			return false;
		}
	}
}
