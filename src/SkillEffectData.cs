/// <summary>
/// Two data holders with the same shape: a stacking type and the id of the effect that wins when
/// effects stack.
/// </summary>
public class AbillityEffect
{
    /** 重ねがけタイプ */
    public int overlapType;

    /** 重ねがけで優先するエフェクトのid */
    public int overlapId;

    public AbillityEffect(int overlapType, int overlapId)
    {
        this.overlapType = overlapType;
        this.overlapId = overlapId;
    }
}

public class SkillEffect
{
    /** 重ねがけタイプ */
    public int overlapType;

    /** 重ねがけで優先するエフェクトのid */
    public int overlapId;

    public SkillEffect(int overlapType, int overlapId)
    {
        this.overlapType = overlapType;
        this.overlapId = overlapId;
    }

}
