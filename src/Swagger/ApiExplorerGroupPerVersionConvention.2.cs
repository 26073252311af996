/*
 * Sets each action's API explorer group to the last segment of its controller's namespace, so a
 * controller in Api.Controllers.V2 is grouped as V2; a controller with no namespace gets a null
 * group.
 */
using Microsoft.AspNetCore.Mvc.ApplicationModels;

namespace telmeRex.API.Shared.Swagger;

public class ApiExplorerGroupPerVersionConvention : IControllerModelConvention
{
    public void Apply(ControllerModel controller)
    {
        var groupName = controller.ControllerType.Namespace?.Split('.').Last();
        
        foreach (var action in controller.Actions)
        {
            action.ApiExplorer.GroupName = groupName;
        }
    }
}
