/*
 * Base for models of a server reply's parameters: FromObject picks FromDictionary or FromList by
 * the value's runtime type, the base versions only check for null, and ToDictionary writes an
 * empty request.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class ApiParameter : IApiParameter
    {
        public virtual bool FromDictionary(IDictionary dict)
        {
            return dict != null;
        }

        public virtual bool FromList(IList list)
        {
            return list != null;
        }

        public virtual IDictionary ToDictionary()
        {
            return new Dictionary<string, object>();
        }

        // the reply's "p" is either an object or an array
        public virtual bool FromObject(object obj)
        {
            // The dictionary test runs first, so a value that is both a dictionary and a list goes
            // to FromDictionary.
            if (obj is IDictionary)
            {
                return FromDictionary(obj as IDictionary);
            }
            if (obj is IList)
            {
                return FromList(obj as IList);
            }
            return false;
        }
    }
}
