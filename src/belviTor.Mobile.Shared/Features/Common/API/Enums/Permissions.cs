/*
 * Lists feature permissions with fixed integer values, so each name keeps its number however the
 * list is edited.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Enums;
public enum Permissions
{
    /// <summary>
    /// Any is zero, so an unset Permissions value reads as Any.
    /// </summary>
    Any = 0,
    Admin = 1,
    Personnel_View = 2,
    Personnel_Management = 3,
    Personnel_Function_ImportAcs = 4,
    Competencies_Management = 5,
    Competencies_View = 6,
    System_Users_View = 7,
    System_Users_Management = 8,
    System_Graph_View = 9,
    Task_Message_Add = 10,
    Task_Message_Remove = 11,
    Task_Message_Modify = 12,
    Task_View_All = 13,
    Task_View_Mine = 14,
    Task_Add = 15,
    Task_Modify = 16,
    Task_Management = 17,
    Account_ResetPassword = 18,
    Account_Create = 19,
    Account_Delete = 20,
    Technology_View = 21,
    Technology_Management = 22,
    Order_View = 23,
    Order_Management = 24,
    Reports_View = 25,
    ProductionPlan_View = 26,
    ProductionPlan_Bom_View = 27,
    TechnologyImport_View = 28,
    TechnologyImport_Management = 29,
    Drawings_View = 30,
    Departments_View = 31,
    ProductionLines_View = 32,
    ProductionLines_Management = 33,
    Machines_View = 34,
    Machines_Management = 35,
    Indexes_View = 36,
    Indexes_Management = 37,
    IndexTypes_View = 38,
    IndexTypes_Management = 39,
    /// <summary>
    /// Here Management comes before View, unlike the other pairs, so a pair's position says nothing
    /// about which right it grants.
    /// </summary>
    Processes_Management = 40,
    Processes_View = 41,
    /// <summary>
    /// Values must stay unique, so a new entry takes the next free number, 45.
    /// </summary>
    Mobile_StorageUnit_AllTasks = 42,
    Mobile_StorageUnit_AllTasks_View = 43,
    Mobile_Paintshop = 44
}
