/*
 * Owns two registered variables: the tips state, and cooldown progress from 0 to 1, where 1 means
 * ready. Every state change, including a change to OFF, resets the cooldown to 0.
 */
using Zenject;

public class TipsModule : Module
{
	[Inject]
	VarDictMgr varDictMgr;

	public IVariable<string> TipsStateVar => tipsStateVar;

	public IVariable<float> TipsCooldownVar => tipsCoolDownVar;

	ValueVariable<string> tipsStateVar = new ValueVariable<string>("TipsState");

	ValueVariable<float> tipsCoolDownVar = new ValueVariable<float>("TipsCooldown");

	/// <summary>
	/// For example, a value of 0.99 is still in cooldown and 1 is ready.
	/// </summary>
	public bool IsInCoolDown => TipsCooldownVar.Value < 1f;

	public override void Init()
	{
		varDictMgr.Register(tipsStateVar);
		varDictMgr.Register(tipsCoolDownVar);

		// The module registers itself as the listener, and OnDestroy removes it along with both
		// variable registrations.
		TipsStateVar.RegValueChange(this, (key, oldValue, newValue) => {
			OnTipsStateChange();
		});
	}

	public override void OnDestroy()
	{
		varDictMgr.Unregister(tipsStateVar);
		varDictMgr.Unregister(tipsCoolDownVar);

		TipsStateVar.UnregValueChange(this);
	}

	void OnTipsStateChange()
	{
		tipsCoolDownVar.Value = 0f;
	}
}
