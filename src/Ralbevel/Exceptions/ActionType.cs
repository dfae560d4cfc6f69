/*
 * Orders four actions from doing nothing (0) up to offering repair and/or update (3).
 */
namespace Ralbevel.Exceptions
{
    public enum ActionType
    {
        Nothing = 0,
        InstantRepair = 1,
        OfferRepair = 2,
        OfferRepairAndOrUpdateFromBugreport = 3,
    }
}
