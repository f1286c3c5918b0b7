using Xunit;

public class StatusTests
{
    // Stat bonuses are kept XOR-masked (SecInt) and re-masked with a new key on every read.
    [Fact]
    public void MaskedStatBonusReadsTheSameEveryTime()
    {
        var status = new cCustomStatus();
        status.PHYSICS_ATTACK = 1234;
        Assert.Equal(1234, status.PHYSICS_ATTACK);
        Assert.Equal(1234, status.PHYSICS_ATTACK);
    }
}
