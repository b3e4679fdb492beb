/*
 * Holds three settable values with no logic: the field name FiledName, its alias FileAliasName,
 * and a GroupType value GType.
 */
namespace CydeDex.utility
{
    public class GroupInfo
    {
        #region 属性

        /// <summary>
        /// 字段名
        /// </summary>
        public string FiledName
        {
            get; set;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public GroupType GType
        {
            get; set;
        }
        public string FileAliasName
        {
            get; set;
        }

        #endregion
    }
}
