/*
 * A user as a process unit names it: an ID and a name.
 */
namespace VALRELIO.Workflow.Orgs
{
    /// <summary>
    /// 用户
    /// </summary>
    public class User
    {
        public string ID { get; set; }

        public string Name { get; set; }
    }
}
