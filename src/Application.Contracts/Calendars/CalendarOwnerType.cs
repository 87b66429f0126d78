/*
 * Who owns a calendar; the page asks for an owner id unless Tenant.
 */
namespace ValdeRa.ZalnoLor.Calendar.Calendars;

public enum CalendarOwnerType
{
    Tenant,
    OrganizationUnit,
    User,
    Resource
}
