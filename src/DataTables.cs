// UIBubbleList and UIBubbleCell import this namespace; the tables themselves are the global
// Table_* classes read through DataLoader.
namespace DataTables
{
}
