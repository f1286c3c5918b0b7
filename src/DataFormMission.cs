/*
 * Mission row that names its type and a per-type info number; EMissionType lists the types.
 */
#region using
#endregion

public class DataFormMission : IDataForm
{
    public int mission_info_no;
    public int mission_type;           //미션 타입
    public int mission_type_info_no;   //미션타입별 인포 번호
    public string mission_name;        //미션명
    public string mission_desc;        //미션 설명 

    public enum EMissionType
    {
        /// <summary>
        /// Normal is 1 and each later member counts up by one, so TimeAttack is 2 and Overkill is
        /// 12.
        /// </summary>
        Normal = 1,
        TimeAttack,
        Defence,
        ProtectHero,
        TargetKill,
        CommandBlock,
        SkillBlock,
        ObjectKill,
        Penalty,
        DeathCounter,
        HideAndSeek,
        Overkill,
    }
}
