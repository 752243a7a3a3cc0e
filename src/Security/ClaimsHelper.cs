/*
 * Builds a short text naming the identity behind a ClaimsPrincipal. It checks for a null
 * principal, then a null identity, then an unauthenticated identity, and reports the identity name
 * only when all three checks pass.
 */
using System.Security.Claims;

namespace ValviRex.Core.Security
{
    internal static class ClaimsHelper
    {
        /// <summary>
        /// Describes the identity of the principal.
        /// </summary>
        /// <param name="principal">The principal.</param>
        public static string ToString(ClaimsPrincipal principal)
        {
            if (principal is null) return "ClaimsPrincipal = null";
            if (principal.Identity is null) return "ClaimsIdentity = null";
            if (!principal.Identity.IsAuthenticated) return "GroupName = anonymous";
            return $"GroupName = { principal.Identity.Name }";
        }
    }
}
