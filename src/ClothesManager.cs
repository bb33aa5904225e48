/*
 * Changes and queries the four clothing slots (hair, top, bottoms, accessory) in MY_CLOTHES_DATA,
 * which belongs to the DataManager singleton's user data. The public Equip picks one slot's item
 * and dye fields and passes them by ref to the private Equip, which toggles them.
 * CheckOnePieceItem then reconciles top and bottom around one-piece tops, and UILobbyCharacter is
 * notified to refresh. The remaining methods only read that same shared data, plus the DYEING list
 * for dye ownership.
 */
using UnityEngine;

using Bratara;

public sealed class ClothesManager : SingletonObject<ClothesManager>
{
    /// <summary>
    /// Types outside the four cases change no slot, but the one-piece check and the refresh notify
    /// still run. The bool dye flag is stored as 1 or 0.
    /// </summary>
    public void Equip(int _itemCode, kSTYLE_TYPE _type, bool _dyeing)
    {
        var data = SingletonObject<DataManager>.Instance.UserData.MY_CLOTHES_DATA;
        var dyeing = _dyeing ? 1 : 0;

        switch (_type)
        {
            case kSTYLE_TYPE.Hair:
                Equip(ref data.HAIR, ref data.DYEING_HAIR, _itemCode, dyeing, Constants.kBASED_EQUIP_HAIR); break;
            case kSTYLE_TYPE.Top:
                Equip(ref data.TOP, ref data.DYEING_TOP, _itemCode, dyeing, Constants.kBASED_EQUIP_TOP); break;
            case kSTYLE_TYPE.Bottoms:
                Equip(ref data.BOTTOM, ref data.DYEING_BOTTOM, _itemCode, dyeing, Constants.kBASED_EQUIP_BOTTOMS); break;
            case kSTYLE_TYPE.Acc:
                Equip(ref data.ACC, ref data.DYEING_ACC, _itemCode, dyeing, Constants.kBASED_EQUIP_ACC); break;
        }

        CheckOnePieceItem(_itemCode, _type);
        
        SingletonGameObject<GameManager>.Instance.Notify<UILobbyCharacter>(UILobbyCharacter.kNOTIFY.RefreshClothes);
    }
    
    /// <summary>
    /// Toggles one slot. The same item with the same dye reverts to _basedCode with dye 0, the same
    /// item with another dye only updates the dye, and a different item replaces both. Example with
    /// dye on: TOP 125201 plus item 200 gives TOP 200 and DYEING_TOP 1. Repeating the same call
    /// gives TOP 125201 and dye 0.
    /// </summary>
    private void Equip(ref int _curItemCode, ref int _curDyeingCode, int _itemCode, int _dyeing, int _basedCode)
    {
        if (_curItemCode == _itemCode)
        {
            if (_curDyeingCode == _dyeing)
            {
                _curItemCode    = _basedCode;
                _curDyeingCode  = 0;
            }
            else
                _curDyeingCode = _dyeing;
        }
        else
        {
            _curItemCode    = _itemCode;
            _curDyeingCode  = _dyeing;
        }
    }

    /// <summary>
    /// Runs after the slot is updated, so for Top it inspects the newly worn top. A BOTTOM of 0
    /// marks the bottom slot emptied by a one-piece top. Equipping a regular top refills that slot
    /// with the base bottom, and equipping bottoms swaps a one-piece top back to the base top with
    /// dye 0.
    /// </summary>
    private void CheckOnePieceItem(int _itemCode, kSTYLE_TYPE _type)
    {
        if (_type == kSTYLE_TYPE.Hair || _type == kSTYLE_TYPE.Acc)
            return;

        var clothes = Bratara.SingletonObject<DataManager>.Instance.UserData.MY_CLOTHES_DATA;
        
        if (_type == kSTYLE_TYPE.Top)
        {
            var data = Bratara.SingletonObject<DataManager>.Instance.GetClothesData(clothes.TOP);

            if (data.ONE_PIECE == 1)
            {
                clothes.BOTTOM          = 0;
                clothes.DYEING_BOTTOM   = 0;
            }
            else if (clothes.BOTTOM == 0)
            {
                clothes.BOTTOM = Constants.kBASED_EQUIP_BOTTOMS;
            }           
        }
        else if (_type == kSTYLE_TYPE.Bottoms)
        {
            var data = Bratara.SingletonObject<DataManager>.Instance.GetClothesData(clothes.TOP);

            if (data.ONE_PIECE == 1)
            {
                clothes.TOP           = Constants.kBASED_EQUIP_TOP; ;
                clothes.DYEING_TOP    = 0;
            }
        }   
    }
    
    /// <summary>
    /// 입력한 아이템이 염색 여부
    /// </summary>
    public bool HasDyeing(int _itemCode)
    {
        var list = Bratara.SingletonObject<DataManager>.Instance.UserData.DYEING;

        // Only checks whether the DYEING list has an entry with this item code. What is currently
        // worn is not consulted.
        return list.Find(_foundData => { return _foundData.ITEM_CODE == _itemCode ? true : false; }) == null ? false : true;
    }

    /// <summary>
    /// 입력한 아이템 착용 여부
    /// </summary>
    public bool IsEquip(int _itemCode, kSTYLE_TYPE _type)
    {
        var userData = Bratara.SingletonObject<DataManager>.Instance.UserData.MY_CLOTHES_DATA;

        switch (_type)
        {
            case kSTYLE_TYPE.Hair:      return userData.HAIR    == _itemCode ? true : false;
            case kSTYLE_TYPE.Top:       return userData.TOP     == _itemCode ? true : false;
            case kSTYLE_TYPE.Bottoms:   return userData.BOTTOM  == _itemCode ? true : false;
            case kSTYLE_TYPE.Acc:       return userData.ACC     == _itemCode ? true : false;
            default:                    return false;
        }
    }

    /// <summary>
    /// 입력한 아이템 착용 여부
    /// </summary>
    public bool IsEquip(int _itemCode)
    {
        // Resolves the slot from the item's style type, so callers need not pass it themselves.
        var type = Bratara.SingletonObject<DataManager>.Instance.GetItemStyleType(_itemCode);

        return IsEquip(_itemCode, type);
    }

    /// <summary>
    /// 입력한 아이템 착용 여부 및 염색 여부
    /// </summary>
    public bool IsDyeingEquip(int _itemCode, kSTYLE_TYPE _type)
    {
        var userData = Bratara.SingletonObject<DataManager>.Instance.UserData.MY_CLOTHES_DATA;

        // Hair has no case here, so a hair item reports false even when DYEING_HAIR is set.
        switch (_type)
        {
            case kSTYLE_TYPE.Top:       return userData.TOP     == _itemCode && userData.DYEING_TOP    != 0 ? true : false;
            case kSTYLE_TYPE.Bottoms:   return userData.BOTTOM  == _itemCode && userData.DYEING_BOTTOM != 0 ? true : false;
            case kSTYLE_TYPE.Acc:       return userData.ACC     == _itemCode && userData.DYEING_ACC    != 0 ? true : false;
        }

        return false;
    }

    /// <summary>
    /// 타입에 해당하는 착용된 아이템 가져오기
    /// </summary>
    public int GetEquipItemCode(kSTYLE_TYPE _type)
    {
        var userData = Bratara.SingletonObject<DataManager>.Instance.UserData.MY_CLOTHES_DATA;

        // Returns 0 for unknown types. BOTTOM is also 0 while a one-piece top is worn, so a 0
        // result alone does not tell the two apart.
        switch (_type)
        {
            case kSTYLE_TYPE.Hair:      return userData.HAIR;
            case kSTYLE_TYPE.Top:       return userData.TOP;
            case kSTYLE_TYPE.Bottoms:   return userData.BOTTOM;
            case kSTYLE_TYPE.Acc:       return userData.ACC;
            default:                    return 0;
        }
    }
}
