using System.Collections;

namespace VELLAVO.ApiModel
{
    // a model that reads itself from the server's json and writes itself as a request
    public interface IApiParameter
    {
        bool FromDictionary(IDictionary dict);
        IDictionary ToDictionary();
        bool FromObject(object obj);
    }
}
