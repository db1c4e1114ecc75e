// Stand-in for the maker's base library altelor.pcbim, written from the add-in's calls: a backend request body.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace altelor.pcbim.common
{
    /// <summary>
    /// Body of a backend request: the named parameters serialise as one JSON object,
    /// e.g. {"criteria":{...},"size":1000}.
    /// </summary>
    public class RequestBase
    {
        [JsonExtensionData]
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        /// <summary>
        /// Sets a parameter; a name given again replaces the earlier value.
        /// </summary>
        public void addParmaeter(string name, object value)
        {
            _parameters[name] = value;
        }
    }
}
