using System.Collections.Generic;
/// <summary>
/// 궁극기 봉인 데미지 5배 효과 제거
/// </summary>
public class cAdditive357 : cAdditiveNone
{
    public cAdditive357()
    {
    }

    /// <summary>
    /// Add and Remove only call the base class. Any effect depends on code that checks for this
    /// additive.
    /// </summary>
    public override void Add(params object[] param)
    {
        base.Add(param);
    }

    public override void Remove()
    {
        base.Remove();
    }
}
