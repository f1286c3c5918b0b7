/*
 * Data records for the tutorial: each ATContent names the scene it runs in and lists the ordered
 * sub steps that ATManager plays through.
 */
namespace ETM_ACTION_TUTORIAL
{
    public class ATContent
    {
        public string sceneLevel;
        public ATSubContent[] subs;
        public bool ignoreStepSave;
        public bool needBattleAutoPlacement;
        public bool skipIfAlone;
        public int[] needItems;
        public int[] needMons;
        public int needGold;
        public bool needCompleteEvent;
        /// <summary>
        /// Set by ATManager so a step is advanced only once per showing.
        /// </summary>
        public bool isIncreasedStep;
    }

    public class ATSubContent
    {
        public ATManager.Function function;
        public bool autoComplete;
        public bool increaseContentIndex;
        public bool wait;
        public bool OffBg;
        public float waitTouch;
        public string button = string.Empty;
        public string text = string.Empty;
        public string button4Mark = string.Empty;
    }
}
