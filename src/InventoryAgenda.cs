/// <summary>
/// The inventory tabs by number, in the order of InventoryManager.ShownAgenda.
/// </summary>
public enum InventoryAgenda
{
	Treasures = 0,
	Equipment = 1,
	Artefats = 2
}
