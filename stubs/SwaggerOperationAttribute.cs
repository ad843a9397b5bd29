// Stand-in for Swashbuckle.Core's SwaggerOperationAttribute (not served here); documentation only.
using System;

namespace Swashbuckle.Swagger.Annotations
{
    [AttributeUsage(AttributeTargets.Method)]
    public class SwaggerOperationAttribute : Attribute
    {
        public string[] Tags { get; set; }
    }
}
