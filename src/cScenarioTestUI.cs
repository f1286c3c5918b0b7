/*
 * Reads the test form and passes its values to the controller's Load. The opening button sends
 * fixed values instead.
 */
using UnityEngine;


public class cScenarioTestUI : MonoBehaviour 
{
    public UIInput MapNameLabel;
    public UIInput ScenrioNumberLabel;
    public UIInput EventTimeLabel;
    public UIInput BossInfoNoLabel;
    public UIToggle MissionToggle;

    public void OnLoadButton()
    {
        string map_name = MapNameLabel.text;
        // int.Parse throws on empty or non-numeric text, while the boss field falls back to -1.
        int scenario_no = int.Parse(ScenrioNumberLabel.text);
        int event_time = int.Parse(EventTimeLabel.text);
        
        int boss_info_no = 0;
        if (int.TryParse(BossInfoNoLabel.text, out boss_info_no) == false)
        {
            boss_info_no = -1;  // none
        }

        bool is_mission_only = MissionToggle.value;

        // Scenario 164 replaces whatever boss number was typed with 900014.
        if (scenario_no == 164)
        {
            boss_info_no = 900014;
        }
        
        cScenarioTestController.Instance.Load(map_name, scenario_no, event_time, boss_info_no, is_mission_only);
    }

    public void OnOpeningLoadButton()
    {
        cScenarioTestController.Instance.Load(string.Empty, -1, 0, 900019, false);
    }
}
