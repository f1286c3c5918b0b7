/*
 * Drives a step-by-step tutorial over an array of ATContent entries, each holding ordered
 * ATSubContent actions. Show picks the content at the current step and either loads that content's
 * scene or starts its sub steps at zero. ShowSubContent runs the current sub step, and
 * CompleteSubContent advances until the sub list ends; CompleteContent then moves the step forward
 * and resets the sub step to -1. _currentStep and _currentSubStep are the shared state, and
 * getInstance lazily creates the single shared instance.
 */
using ETM_ACTION_TUTORIAL;
using UnityEngine;

public class ATManager
{
    public delegate void Function(SceneManager scene);
    public delegate void OnCompleteActionTutiroal();

    private static ATManager _this;
    public static ATManager getInstance()
    {
        if (_this == null)
        {
            _this = new ATManager();
        }

        return _this;
    }


    /// <summary>
    /// Index into contents, advanced only through IncreaseStep and at most once per Show of a
    /// content.
    /// </summary>
    private int _currentStep;

    private ATContent[] contents;
    private ATContent currentContent;

    public OnCompleteActionTutiroal completeActionTutirial;

    private SceneManager _currentScene;
    public void MakeDefault()
    {
        // Restores the step from the saved prefs value minus one, so a saved value of 3 resumes at
        // index 2.
        _currentStep = cCustomPrefs.GetInt(PlayerPrefsString.GetActionTutorial(), 0) - 1;
    }

    /// <summary>
    /// -1 means idle; Show sets it to 0 and CompleteContent returns it to -1, which is what
    /// IsTutorialPlaying reads.
    /// </summary>
    private int _currentSubStep = -1;
    public void Format()
    {
        _currentSubStep = -1;
    }

    public bool IsTutorialMode()
    {
        return false;

    }

    public bool IsTutorialPlaying()
    {
        if (_currentSubStep == -1)
        {
            return false;
        }

        return true;
    }

    public bool Show(string sceneLevel, SceneManager scene)
    {
        if (IsTutorialMode() == false)
        {
            return false;
        }

        _currentScene = scene;

        currentContent = contents[_currentStep];
        // Cleared on every Show so IncreaseStep can advance the step once for this showing,
        // whether a sub step or completion triggers it.
        currentContent.isIncreasedStep = false;
        if (sceneLevel != currentContent.sceneLevel)
        {
            //특정 튜토리얼 부터 다시 시작해야 할 경우 자동 배치
            if (currentContent.needBattleAutoPlacement)
            {
                GlobalStageSetting.Instance().MakeStage4AT();
                GlobalItemSetting.Instance().ReadLastSetting();
            }

            // Returns before any sub step starts and leaves _currentSubStep unchanged, so Show has
            // to run again once the target scene is loaded.
            SceneChanger.LoadLevel(currentContent.sceneLevel);
            return true;
        }

        _currentSubStep = 0;
        ShowSubContent();
        return true;
    }

    /// <summary>
    /// Returns false as soon as gold is below needGold or any listed item or hero info number is
    /// missing for the user; null lists are skipped.
    /// </summary>
    private bool CheckNeedItem()
    {
        if (currentContent.needGold > GlobalData.Instance.UserInfo.mGold)
        {
            return false;
        }
        
        if (currentContent.needItems != null)
        {
            for (int i = 0; i < currentContent.needItems.Length; i++)
            {
                int item_info_no = currentContent.needItems[i];
                if (GlobalData.Instance.UserInfo.GetItemByItemInfoNo(item_info_no) == null)
                {
                    return false;
                }
            }
        }
        
        if (currentContent.needMons != null)
        {
            for (int i = 0; i < currentContent.needMons.Length; i++)
            {
                int hero_info_no = currentContent.needMons[i];
                cHeroInfo hero = GlobalData.Instance.UserInfo.GetHeroByInfoNo(hero_info_no);
                if (hero == null)
                {
                    return false;
                }
            }
        }
        return true;
    }
    public bool ShowSubContent()
    {
        if (_currentSubStep < 0)
        {
            return false;
        }

        ATSubContent content = currentContent.subs[_currentSubStep];

        if (content.function != null)
        {
            content.function(_currentScene);
        }

        // Because of IncreaseStep's guard, a later CompleteContent on the same content does not
        // advance the step a second time.
        if (content.increaseContentIndex)
        {
            IncreaseStep(false);
        }

        if (content.wait)
        {
            _currentSubStep += 1;
        }
        return true;
    }

    private void CompleteSubContent(bool showNext)
    {
        _currentSubStep += 1;
        // With three subs, finishing sub step 2 makes the index 3, which ends the content.
        if (_currentSubStep >= currentContent.subs.Length)
        {
            // Fires only when a handler is set and the content asks for it, and before the step is
            // advanced.
            if (completeActionTutirial != null && currentContent.needCompleteEvent)
            {
                completeActionTutirial();
            }
            CompleteContent(false);
            return;
        }

        if (showNext)
        {
            ShowSubContent();
        }
    }
    void IncreaseStep(bool saveStepCoercive)
    {
        if (currentContent.isIncreasedStep)
        {
            return;
        }

        currentContent.isIncreasedStep = true;

        _currentStep += 1;
    }

    void CompleteContent(bool saveStepCoercive)
    {
        IncreaseStep(saveStepCoercive);
        _currentSubStep = -1;
    }
}
