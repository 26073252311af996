/*
 * Sets each action's API explorer group to the last segment of its controller's namespace, so a
 * controller in Api.Controllers.V2 is grouped as V2; a controller with no namespace gets a null
 * group.
 */
using Microsoft.AspNetCore.Mvc.ApplicationModels;

namespace telmeRex.API.Shared.Swagger;

public partial class ApiExplorerGroupPerVersionConvention : IControllerModelConvention
{
}
