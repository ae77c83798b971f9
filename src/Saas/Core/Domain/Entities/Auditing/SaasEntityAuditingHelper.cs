/*
 * Wraps ABP's EntityAuditingHelper so that saves also stamp user names and approval fields. Each
 * Set method first lets ABP set the id and time fields, passing null as its field configuration,
 * and then fills the matching user-name interface. Creator and deleter names are written only
 * while they are null, and the last modifier name is written every time. Approval stamping depends
 * on the ApproverUserId and ApproveState filters in the given list. The create variant runs it
 * only while no approver is set.
 */
using Abp.Configuration.Startup;
using Abp.Domain.Entities.Auditing;
using Abp.Domain.Uow;
using Saas.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace Saas.Domain.Entities.Auditing
{
    public static class SaasEntityAuditingHelper
    {
        public static void SetCreationAuditProperties(IMultiTenancyConfig multiTenancyConfig, object entityAsObj, int? tenantId, long? userId, string userName, IReadOnlyList<DataFilterConfiguration> filters)
        {
            EntityAuditingHelper.SetCreationAuditProperties(multiTenancyConfig, entityAsObj, tenantId, userId, null);
            // Keeping an existing name lets a name that was set before insert survive the save.
            if (entityAsObj is IHasCreatorUserName entity && entity.CreatorUserName == null)
                entity.CreatorUserName = userName;
        }

        public static void SetModificationAuditProperties(IMultiTenancyConfig multiTenancyConfig, object entityAsObj, int? tenantId, long? userId, string userName, IReadOnlyList<DataFilterConfiguration> filters)
        {
            EntityAuditingHelper.SetModificationAuditProperties(multiTenancyConfig, entityAsObj, tenantId, userId, null);
            // There is no null check here, so each modification replaces the previous name, and it
            // writes null when no user name is known.
            if (entityAsObj is IHasLastModifierUserName entity)
                entity.LastModifierUserName = userName;
        }

        public static void SetDeletionAuditProperties(IMultiTenancyConfig multiTenancyConfig, object entityAsObj, int? tenantId, long? userId, string userName, IReadOnlyList<DataFilterConfiguration> filters)
        {
            EntityAuditingHelper.SetDeletionAuditProperties(multiTenancyConfig, entityAsObj, tenantId, userId, null);
            if (entityAsObj is IHasDeleterUserName entity && entity.DeleterUserName == null)
                entity.DeleterUserName = userName;
        }

        public static void SetFullApprovedProperties(IMultiTenancyConfig multiTenancyConfig, object entityAsObj, int? tenantId, long? userId, string userName, IReadOnlyList<DataFilterConfiguration> filters)
        {
            if (!(entityAsObj is IApproved entity))
                return;
            // Each field needs its own filter enabled. For example, with only ApproveState on, the
            // state becomes true and ApproverUserId keeps its old value.
            if (IsFilterEnabled(filters, SaasDataFilters.ApproverUserId))
                entity.ApproverUserId = userId;
            if (IsFilterEnabled(filters, SaasDataFilters.ApproveState))
                entity.ApproveState = true;
        }

        public static void SetCreateApprovedProperties(IMultiTenancyConfig multiTenancyConfig, object entityAsObj, int? tenantId, long? userId, string userName, IReadOnlyList<DataFilterConfiguration> filters)
        {
            // An approver that is already set, for example 5, is kept on insert; only a null
            // approver triggers stamping.
            if (entityAsObj is IApproved entity && entity.ApproverUserId == null)
                SetFullApprovedProperties(multiTenancyConfig, entityAsObj, tenantId, userId, userName, filters);
        }

        /// <summary>
        /// A null list, a missing filter or a disabled filter all count as off.
        /// </summary>
        private static bool IsFilterEnabled(IReadOnlyList<DataFilterConfiguration> filters, string filterName)
            => filters?.Any(f => f.FilterName == filterName && f.IsEnabled) == true;
    }
}
