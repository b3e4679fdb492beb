namespace CydeDex.utility
{
    /// <summary>
    /// 数据类型
    /// </summary>
    public enum GroupType
    {
    }
}
