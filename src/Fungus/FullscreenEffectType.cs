/*
 * Places three black-screen effects in the Fungus namespace, numbered zero to two.
 */
namespace Fungus
{
	/// <summary>
	/// 游戏打开画面效果
	/// </summary>
	public	enum	FullscreenEffectType
		{
			SetToBlackScreen,
			BlackScreenFadeOut,
			BlackScreenFadeIn
		}
}
