/*
 * Worker record whose DisplayName joins FirstName and LastName with a space, so two null names
 * give a single space; NotMapped keeps ORM mapping from treating that value as a column.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class WorkerDto
{
    public string? Guid { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    [NotMapped]
    public string DisplayName => $"{FirstName} {LastName}";
    public string? AcsCardNumber { get; set; }
    public string? WorkerNumber { get; set; }
    public UserBaseInfoDto? User { get; set; }
}
