/// <summary>
/// 정예몬스터 머신 제압(커플，틱 MP회복，STUN액티브，피격시배리어，충전채움)
/// params[0] = soldier_no
/// </summary>
public class cAdditive362 : cAdditiveNone
{
    /// <summary>
    /// Holds no logic of its own. Other code reads its params.
    /// </summary>
    public cAdditive362()
    {
    }
}
