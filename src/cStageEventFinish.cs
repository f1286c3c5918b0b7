// Notice that the stage event (cut scene) has finished.
public class cStageEventFinish : cSubjectParam
{
}
