/*
 * Indexes the stage title config by stage at Init. The getters then request a translation for a
 * term built by the static helpers, falling back to the stored text of the item.
 */
using System.Collections.Generic;
using Zenject;

public class StageTitleModule : Module
{
	[Inject]
	GameConfigMgr gameConfigMgr;

	Dictionary<StageStateEnum, StageTitleConfig.Item> stageTextDict
		= new Dictionary<StageStateEnum, StageTitleConfig.Item>();

	public override void Init()
	{
		base.Init();

		// Clearing first means a repeated Init does not hit duplicate keys left from an earlier
		// run.
		stageTextDict.Clear();
		var itemList = gameConfigMgr.GetConfig<StageTitleConfig>(GameConfigName.STAGE_TITLE).itemList;
		foreach (var item in itemList) {
			// Dictionary.Add throws if two config items share a stage.
			stageTextDict.Add( item.stage, item );
		}
	}

	public string GetTitleIndex(StageStateEnum stage)
	{
		// The indexer throws KeyNotFoundException for a stage absent from the config.
		return LocalizedStringUtils.GetChineseOrTranslation(term: GetTitleIndexTerm(stage), chineseFallback: stageTextDict[stage].titleIndex,
			curLangcode: null);
	}

	public string GetTitle(StageStateEnum stage)
	{
		return LocalizedStringUtils.GetChineseOrTranslation(term: GetTitleTerm(stage), chineseFallback: stageTextDict[stage].title,
			curLangcode: null);
	}

	public static string GetTitleIndexTerm(StageStateEnum stage)
	{
		// The stage name sits in the middle of the term, as in STAGETITLE/STAGETITLE_S_TITLEINDEX
		// for stage S.
		return $"STAGETITLE/STAGETITLE_{stage.ToString().ToUpper()}_TITLEINDEX";
	}

	public static string GetTitleTerm(StageStateEnum stage)
	{
		return $"STAGETITLE/STAGETITLE_{stage.ToString().ToUpper()}_TITLE";
	}
}
