using System.Collections.Generic;

namespace BrameVel.Models.ResourceDetail
{
    /// <summary>
    /// The server's capacity answer for the resources asked about.
    /// </summary>
    public class ResourceCapacityResponse
    {
        public List<WorkspaceCapacity> WorkspaceCapacityResponse { get; set; }
    }

    public class WorkspaceCapacity
    {
        public int MaxCapacity { get; set; }
    }
}
