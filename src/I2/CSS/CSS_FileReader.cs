#if USE_CSS_STYLES

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;


namespace I2.CSS
{
	public class CSS_FileReader
	{
		public CSS_File file;

		public char[] CHAR_ARRAY_asterisk = "*".ToCharArray();

		public string data;
		public int index;
		public string filePath;
		public string currentElementName;


		public static CSS_File ReadFile(string filename)
		{
			try
			{
				// Convert filename into the Full Path
				string filePath = filename;
				if (!Path.IsPathRooted(filePath))
				{
                    filePath = Path.Combine(Application.dataPath, filename);
                    filePath = Path.GetFullPath(filePath);
				}

				// Load file
				string text = File.ReadAllText(filePath);

				// Check if already loading this file to avoid circular loading
				if (LoadingFiles is null)
					LoadingFiles = new List<CSS_FileReader>();
				else
					foreach (var loadingFile in LoadingFiles)
						if (string.Compare(loadingFile.filePath, filePath, true)==0)
							return loadingFile.file;

				// Read File
				var reader = new CSS_FileReader { data=text, index=0, filePath = filePath, file = new CSS_File()};
				LoadingFiles.Add(reader);

				bool validFile;
				try
				{
					validFile = reader.ReadFileData(true);
				}
				finally
				{
					LoadingFiles.Remove(reader);
				}
				return validFile ? reader.file : null;
			}
			catch (Exception e)
			{
				Debug.LogErrorFormat("Unable to load file {0}\nError={1}", filename, e.ToString());
				return null;
			}
		}

		public static List<CSS_FileReader> 	LoadingFiles;


		public bool ReadFileData(bool allowOverrideElements)
		{
			while (true)
			{
				if (TryMatching("@import"))
				{
					var importFilename = ReadValue(true);
					if (!Path.HasExtension(importFilename))
						importFilename += ".style";
					importFilename = Path.Combine( Path.GetDirectoryName(filePath), importFilename);
                    importFilename = Path.GetFullPath(importFilename);


                    if (CSS_Manager.singleton.OpenFile( importFilename ) == null)
					    return false;

					if (!MatchToken(";"))
						return false;
				}

				string elementName;
				var val = ReadElement(out elementName);
				if (val == null)
					break;

				if (file.Elements.ContainsKey(elementName))
				{
					Debug.LogErrorFormat("Duplicated CSS Element '{0}'", elementName);
					continue;
				}

				file.Elements[elementName] = val;

				if ( CSS_Manager.singleton.Elements.ContainsKey(elementName) )
				{
					if (!allowOverrideElements)
						Debug.LogWarningFormat("CSS Element '{0}' overrides the one from a previous file", elementName);
				}

				CSS_Manager.singleton.Elements[elementName] = val;
			}

			if (index < data.Length)
			{
				Debug.LogError("Syntax error in Style file\nText:\n" + LogGetErrorSurroundings());
				return false;
			}

			return true;
		}

		//================================================================================================
		CSS_Element ReadElement( out string elementName)
		{
			elementName = ReadToken_Name();
			if (elementName == null)
				return null;

			currentElementName = elementName;
			MatchEqualSign();

			return ReadElementValue();
		}

		//================================================================================================
		CSS_Element ReadElementValue()
		{
			if (TryMatching("{"))
			{
				var obj = new CSS_Object();
				if (!ReadElementProperties(obj))
					return null;

				if (!MatchToken("}"))
					return null;

				return obj;
			}
			else
			{
				var val = new List<string>();
				bool isAlias = true;

				do
				{
					var n = ReadToken_Name();
					if (n==null)
						break;
					
					val.Add(n);
					isAlias &= (CSS_Manager.GetElement(n) != null);
				} while (TryMatching(","));

				if (!MatchEndOfStatement())
					return null;

				if (val.Count == 0)
					Debug.LogWarningFormat("Style has no values");

				if (isAlias)
					return new CSS_Alias() { values = val };
				else
					return new CSS_Value() { values = val };
			}
		}

		//================================================================================================
		bool ReadElementProperties( CSS_Object element )
		{
			while (true)
			{
				var n = ReadToken_Name();
				if (n==null)
					return true;

				if (n==".base")
				{
					if (!ReadElement_BaseClass(element))
						return false;
					continue;
				}

				// Specify how CSS Style Rules inside this element are passed down to its children
				if (n == ".children")
				{
					if (!ReadElement_Children(element))
						return false;
					continue;
				}
				
				if (!ReadElement_Property( n, element ))
					break;
			}

			return false;
		}

		//================================================================================================
		bool ReadElement_Property( string propertyName, CSS_Object element)
		{
			if (!MatchEqualSign())
				return false;

			object propertyValue = ReadPropertyValue();
			if (propertyValue == null)
				return false;

			if (!MatchEndOfStatement())
				return false;

			element.Properties.Add( new CSS_Property() {Name=propertyName, Value=propertyValue} );

			return true;
		}

		//================================================================================================
		bool ReadElement_BaseClass(CSS_Object element)
		{
			if (!MatchEqualSign())
				return false;

			if (!ReadElement_BaseClassList(element, false))
				return false;

			if (!MatchEndOfStatement())
				return false;

			return true;
		}

		bool ReadElement_BaseClassList(CSS_Object element, bool allowEmpty)
		{
			do
			{
				var baseClass = ReadToken_Name();
				if (baseClass == null)
				{
					if (!allowEmpty)
						Debug.LogError("Missing base class name in CSS Element");
					return false;
				}

				if (CSS_Manager.GetElement(baseClass) == null)
				{
					Debug.LogErrorFormat("Unable to find style parent '{0}'", baseClass);
					return false;
				}

				if (element.Parents == null)
					element.Parents = new List<string>();

				if ( !element.Parents.Contains(baseClass) )
					element.Parents.Add(baseClass);
			} while (TryMatching(","));

			return true;
		}

		//================================================================================================
		bool ReadElement_Children(CSS_Object element)
		{
			if (!MatchEqualSign())
				return false;

			if (!MatchToken("{"))
				return false;

			while (true)
			{
				var childName = ReadToken_Name();
				if (childName == null)
					break;

				var filter = new CSS_Children();
				if (!MatchEqualSign())
					return false;
				
				if (childName.Contains('*'))
				{
					filter.SearchRecursive = true;
					if (childName != "*")
						filter.Contains_Name = childName.Split(CHAR_ARRAY_asterisk, StringSplitOptions.RemoveEmptyEntries).ToList();
				}
				else
					filter.Name = childName;
				

				// Read element filter rules
				if (TryMatching("["))
					if (!ReadElement_Children_Rules(filter))
						return false;


				filter.Value = ReadElementValue();

				if (element.Children == null)
					element.Children = new List<CSS_Children>();

				element.Children.Add(filter);
				TryMatching(";");
			}

			if (!MatchToken("}"))
				return false;

			TryMatching(";");

			return true;
		}

		//================================================================================================
		public bool ReadList(ref List<string> list)
		{
			if (!MatchEqualSign())
				return false;

			do
			{
				var val = ReadToken_Name();
				if (string.IsNullOrEmpty(val))
					break;
				
				if (list == null)
					list = new List<string> { val };
				else
					list.Add(val);

				
			} while (TryMatching(","));

			return true;
		}

		//================================================================================================
		object ReadPropertyValue()
		{
			if (TryMatching("{"))
			{
				var obj = new CSS_Object();
				if (!ReadElementProperties(obj))
					return null;

				if (!MatchToken("}"))
					return null;

				return obj;
			}
			else
			{
				return ReadValue();
			}
		}

		//================================================================================================
		string ReadToken_Name()
		{
			return ReadValue();
		}

		//================================================================================================
		bool MatchEndOfStatement()
		{
			if (IsNextToken("}") || IsNextToken("]"))
				return true;
			return MatchToken(";");
		}

		//================================================================================================
		bool MatchEqualSign()
		{
			if (TryMatching(":") || TryMatching("="))
				return true;
			
			return IsNextToken("{") || IsNextToken("[");
		}

		bool MatchToken( string token)
		{
			if (!TryMatching(token))
			{
				Debug.LogErrorFormat("Missing '{0}' while reading CSS file (element '{1}')\nText:{2}", token, currentElementName, LogGetErrorSurroundings() );
				return false;
			}
			return true;
		}

		bool IsNextToken(string token)
		{
			int prevIndex = index;
			if (!TryMatching(token))
				return false;
			index = prevIndex;
			return true;
		}

		bool TryMatching(string token)
		{
			TrimWhiteSpacesAndComments();
			
			int len = data.Length;
			int tokenLen = token.Length;
			for (int i=0, indexPlusI=index; i<tokenLen; ++i, ++indexPlusI)
			{
				if (indexPlusI >= len || token[i] != data[indexPlusI])
					return false;
			}
			
			index += tokenLen;
			
			return true;
		}
		//================================================================================================
		void TrimWhiteSpacesAndComments()
		{
			int len = data.Length;
			while (index<len)
			{
				var c = data[index];

				if (index<len-1)
				{
					if (c=='/' && data[index+1] =='/')
					{
						while ((++index) < len && data[index] != '\n');
						continue;
					}

					if (c=='/' && data[index+1] == '*')
					{
						index+=2;
						while ( index<len-1 && (data[index]!='*' || data[index+1] != '/'))
							++index;
						index+=2;
						continue;
					}
				}

				if (!Char.IsWhiteSpace(c))
					return;
				++index;
			}
		}

		//================================================================================================
		string ReadValue(bool logError=false)
		{
			TrimWhiteSpacesAndComments();
			
			int len = data.Length;
			if (index >= len)
				return null;
			
			var c = data[index];
			if (c=='"' || c == '\'')
			{
				int startValue=index+1;
				int endValue = startValue;
				while (endValue < len && data[endValue] != c)
					++endValue;
				
				if (endValue>=len)
					return null;
				
				index = endValue+1;		// jump the quote
				return data.Substring(startValue, endValue-startValue);
			}

			if (CharIsValid_Name(c))
			{
				int startValue=index;
				int endValue = startValue+1;
				while (endValue < len && CharIsValid_Name(data[endValue]))
					++endValue;
				
				if (endValue>=len)
					return null;
				
				index = endValue;
				return data.Substring(startValue, endValue-startValue);
			}

			if (logError)
				Debug.LogErrorFormat("Unrecognized character '{0}' when reading CSS file", c);
			return null;
		}
		
		bool CharIsValid_Name(char c)
		{
			return (Char.IsLetterOrDigit(c) || c=='_' || c=='-'|| c=='.' || c=='#' || c=='@' || c=='*' || c=='/'|| c=='\\' );
		}

		static string GetAttributeTag(Type t)
		{
			var attr = t.GetCustomAttributes(typeof(TagAttribute), true);
			if (attr == null || attr.Length==0 || !(attr[0] is TagAttribute))
				return null;

			return (attr[0] as TagAttribute).Tag;
		}



		public static Dictionary<string, Type>	Rules;

		public static void LoadAllRules()
		{
			Rules = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
							.Where(t => t.GetInterface( "CSS_Rule" ) !=null && !t.IsAbstract)
							.ToDictionary (x=> GetAttributeTag(x), x=> x );
		}

		bool ReadElement_Children_Rules(CSS_Children filter)
		{
			do
			{
				// Read Identifiers
				var ruleName = ReadToken_Name();
                if (ruleName == null)
					return MatchToken("]");

				if (ruleName == "@recursive")
                    filter.SearchRecursive = true;
				else
				if (ruleName == "@no-recursive")
					filter.SearchRecursive = false;
                else
					if (!ReadRule(filter, ruleName))
					Debug.LogErrorFormat("CSS Children Filter rule not recognized '{0}'", ruleName);
			}
			while (MatchEndOfStatement()); // process ";"

			return false;
		}

		bool ReadRule(CSS_Children filter, string ruleName)
		{
			// Check if the rule has already been loaded
			if (filter.Rules!=null)
			{
				var rule = filter.Rules.Find(x=> GetAttributeTag(x.GetType())==ruleName );
				if (rule!=null)
					return rule.Merge(this);
			}


			// Create the rule
			if (Rules==null)
				LoadAllRules();

			Type t;
			if (!Rules.TryGetValue(ruleName, out t))
				return false;

			var createMethod = t.GetMethod("Create");
			var cssRule = createMethod.Invoke(null, new object[] {this}) as CSS_Rule;
			if (cssRule==null)
				return false;

			if (filter.Rules==null)
				filter.Rules = new List<CSS_Rule>();

			filter.Rules.Add( cssRule );

			return true;
		}

		string LogGetErrorSurroundings()
		{
			int start = index-20;
			if (start<0) start=0;

			int end = index+20;
			if (end>data.Length) end = data.Length;



			return data.Substring(start, end-start);
		}
	}
}

#endif
