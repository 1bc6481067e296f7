using System.Reflection;

namespace BrabeVik.ui
{
    /// <summary>
    /// What the Confirmation screen asks and runs: its title, and the method that Yes invokes on
    /// obj with param. Confirmation reads these public properties by name.
    /// </summary>
    public class confirmationDelegate
    {
        public string title { get; private set; }
        public MethodInfo method { get; private set; }
        public object obj { get; private set; }
        public object[] param { get; private set; }

        public confirmationDelegate(string title, MethodInfo method, object obj, object[] param)
        {
            this.title = title;
            this.method = method;
            this.obj = obj;
            this.param = param;
        }
    }
}
