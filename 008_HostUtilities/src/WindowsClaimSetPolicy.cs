/*
 * An authorization policy that adds the Windows claim set on each evaluation and returns true, so
 * it asks for no further evaluation; each read of Issuer builds a new claim set holding one name
 * claim.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Claims;
using System.IdentityModel.Policy;

namespace HostUtilities
{
    class WindowsClaimSetPolicy : IAuthorizationPolicy
    {
        public bool Evaluate(EvaluationContext evaluationContext, ref object state)
        {
            evaluationContext.AddClaimSet(this, ClaimSet.Windows);
            return true;
        }

        public ClaimSet Issuer => new DefaultClaimSet(new List<Claim> { Claim.CreateNameClaim("jj") });

        public string Id => Guid.Empty.ToString();
    }
}
