/*
 * Base for commands driven by command data. Run plays the hero effect unless the battle is
 * simulated, then hands OnFinished to the subclass's RunImpl. Subclasses fill mHeroList in
 * MakeHeroList and read it through GetHeroList. ReserveCommand delays and queues a follow-up
 * command, and GetRandomHeroSelect is the default timeout choice for the hero selector.
 */
using System.Collections;
using System.Collections.Generic;

public abstract class cBattleCommandUserCommandBase : cBattleCommandBase {
    private cCommandDataBase mData;
    private bool mIsReserveImmediately = false;

    public cBattleCommandUserCommandBase(cBattleCoreBase core, cCommandDataBase data) : base(core, null, null) {
        mData = data;
    }

    public abstract void MakeHeroList();
    public abstract IEnumerator ShowCenterText();
    public abstract IEnumerator ShowHeroEffect();
    protected abstract IEnumerator RunImpl(cBattleCommandBase.FinishDelegate callback);

    protected List<cHeroInfo> mHeroList = new List<cHeroInfo>();

    public override int Priority {
        get { return 200; }
    }

    public cCommandDataBase Data {
        get { return mData; }
    }

    public void SetReserveImmediately() {
        mIsReserveImmediately = true;
    }

    private bool IsReserveImmediately() {
        return mIsReserveImmediately;
    }
    
    /// <summary>
    /// Waits until battle elapsed time reaches the current time plus time, e.g. at 12.0 with time 5
    /// it waits until 17.0. It stops early if cmd's data state becomes None or
    /// SetReserveImmediately was called. Either way, cmd then builds its hero list, is queued, and
    /// ReserveCommandFinish runs.
    /// </summary>
    protected IEnumerator ReserveCommand(float time, cBattleCommandUserCommandBase cmd) {
        float target_time = cBattleTimer.ElapseTime + time;
        while(cBattleTimer.ElapseTime < target_time) {
            if(cmd.Data.state == cCommandDataBase.EState.None) {
                break;
            }
            if(IsReserveImmediately() == true) {
                break;
            }

            yield return 0;
        }

        cmd.MakeHeroList();
        mCore.BattleController.CommandManager.EnqueueExtraCommand(cmd);

        ReserveCommandFinish();
        yield break;
    }

    protected virtual void ReserveCommandFinish() { }

    public abstract cBattleCommandHeroSelector.ESelectType GetHeroSelectorType();

    protected List<cHeroInfo> GetHeroList() {
        return mHeroList;
    }

    protected cHeroInfo GetRandomHero(List<cHeroInfo> hero_list)
    {
        if (hero_list.Count <= 0) { return null; }
        return hero_list[cBattleRandom.Range(0, hero_list.Count)];
    }

    /// <summary>
    /// An empty list counts as all dead.
    /// </summary>
    protected bool IsAllDead(List<cHeroInfo> hero_list) {
        for(int i = 0; i < hero_list.Count; i++) {
            if(hero_list[i].IsDead == false) {
                return false;
            }
        }

        return true;
    }

    public override IEnumerator Run() {
        if (GlobalData.Instance.IsSimulateBattle == false) {
            yield return StartCoroutine(ShowHeroEffect());
        }
        yield return StartCoroutine(RunImpl(OnFinished));
    }

    public string GetSelectorIconName() {
        if (Data != null && Data is cCommandDataLord) {
            cCommandDataLord data = Data as cCommandDataLord;
            // Missing, empty or "0" icon names fall back to the default selector icon, as does
            // data that is not lord data.
            if (data.form == null || string.IsNullOrEmpty(data.form.selector_icon_name) || data.form.selector_icon_name == "0") {
                return "cs_command_select_freind";
            }
            return data.form.selector_icon_name;
        }

        return "cs_command_select_freind";
    }

    public virtual void GetRandomHeroSelect(List<cHeroInfo> list) {
        int index = cBattleRandom.Range(0, list.Count);

        // Setting SelectedHero directly is what the selector's run loop detects as a finished
        // selection.
        View.BattleController.HeroSelector.SelectedHero = list[index];
    }
}
