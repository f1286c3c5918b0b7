/*
 * Abstract scene whose subclasses start a battle from stage data, optionally skipping placement.
 */
using UnityEngine;

public abstract class FieldBase : SceneManager
{
    public abstract void GoBattleWithData(DataFormStage stageData, bool skipPlacement);
}
