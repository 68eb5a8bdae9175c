namespace QuaviNor
{
    /// <summary>
    /// A named profile together with the global profile that every YProfile shares: registration
    /// details, licence flags and product settings live there.
    /// </summary>
    public class YProfile : YProfileBasic
    {
        private const string GlobalProfileName = "QuaviNor.Global";

        private static YProfileBasic global = new YProfileBasic();

        public YProfile(string name)
        {
            RestoreProfile(name);
            global.RestoreProfile(GlobalProfileName);
        }

        /// <summary>
        /// Stores this profile and the global one.
        /// </summary>
        public new void StoreProfile()
        {
            base.StoreProfile();
            global.StoreProfile();
        }

        public bool GetBoolGlobal(string key)
        {
            return global.GetBool(key);
        }

        public void WriteBoolGlobal(string key, bool value)
        {
            global.WriteBool(key, value);
        }

        public string GetStringGlobal(string key)
        {
            return global.GetString(key);
        }

        public string GetStringGlobal(string key, string value)
        {
            return global.GetString(key, value);
        }

        public void WriteStringGlobal(string key, string value)
        {
            global.WriteString(key, value);
        }

        public object GetObjectGlobal(object key)
        {
            return global.GetObject(key);
        }

        public void WriteObjectGlobal(object key, object value)
        {
            global.WriteObject(key, value);
        }
    }
}
