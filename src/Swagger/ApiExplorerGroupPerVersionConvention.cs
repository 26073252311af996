/*
 * Groups each controller's actions in the API Explorer under the last dot-separated segment of the
 * controller's namespace.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc.ApplicationModels;

namespace telmeRex.API.Shared.Swagger
{
    public partial class ApiExplorerGroupPerVersionConvention : IControllerModelConvention
    {
        public void Apply(ControllerModel controller)
        {
            var controllerNamespace = controller.ControllerType.Namespace;

            // A namespace such as Api.Controllers.V2 gives the group V2, and a controller in the
            // global namespace gives a null group.
            var apiVersion = controllerNamespace?.Split('.').Last();

            foreach (var action in controller.Actions)
            {
                action.ApiExplorer.GroupName = apiVersion;
            }
        }
    }
}
