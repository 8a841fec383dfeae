/*
 * Deserialized config listing stage title entries. Each entry builds localization terms from its
 * stage name and asks LocalizedStringUtils for a translation, falling back to the stored Chinese
 * text.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class StageTitleConfig
{
	public List<Item> itemList;

	public class Item
	{
		public StageStateEnum stage;
		public string titleIndex;
		public string title;

		/// <summary>
		/// JsonIgnore keeps these computed properties out of serialization.
		/// </summary>
		[JsonIgnore]
		public string Title => LocalizedStringUtils.GetChineseOrTranslation(term: TitleTerm, chineseFallback: title,
			curLangcode: null);

		[JsonIgnore]
		public string TitleIndex => LocalizedStringUtils.GetChineseOrTranslation(term: TitleIndexTerm,
			chineseFallback: titleIndex, curLangcode: null);

		[JsonIgnore]
		public string TitleTerm => $"STAGETITLE/STAGETITLE_TITLE_{stage.ToString().ToUpper()}";

		[JsonIgnore]
		public string TitleIndexTerm => $"STAGETITLE/STAGETITLE_TITLEINDEX_{stage.ToString().ToUpper()}";
	}
}
