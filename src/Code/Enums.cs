/*
 * Declares three plain enums, Category, Sorted and StateDocument, each int-backed with values
 * numbered from zero in declaration order.
 */
namespace ProtocolServer.Code
{
    enum Category
    {
        AB,
        CD,
        All,
        OnlyCD
    }

    enum Sorted
    {
        TicketQuery,
        QueryTicket,
        ThemeTicketQuery,
        ThemeQueryTicket
    }

    enum StateDocument
    {
        None,
        Text,
        TextUnderline,
        Comment
    }       
}
