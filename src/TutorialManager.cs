/*
 * Tracks tutorial progress as an integer step in DataManager.UserData.TUTORIAL, whose values line
 * up with kTUTORIAL. Initialization acts only while a tutorial is running and no UITutorialInput
 * layer exists. It may skip one step depending on whether the tutorial item is owned, then pushes
 * the input layer.
 */
using UnityEngine;

using Bratara;

public sealed class TutorialManager : SingletonGameObject<TutorialManager>
{
    /// <summary>
    /// None is -1, so Prol is 0 and RoundOff is 3, matching the step numbers.
    /// </summary>
    public enum kTUTORIAL
    {
        None    = -1,
        Prol,
        Mail,
        Inventory,
        RoundOff
    }

    public override void DisposeObject()
    {
        
    }

    public override void Initialization()
    {
        if (false == IsTutorial())
        {
            return;
        }
        
        if (SingletonGameObject<GameManager>.Instance.HasKey<UITutorialInput>())
        {
            return;
        }

        //  kTUTORIAL.Mail일 경우에 튜토리얼 아이템을 가지고 있다면 다음 튜토리얼 단계로 넘어가야한다. 
        if (kTUTORIAL.Mail == GetTutorialType())
        {
            // At most one step is advanced per call: once Mail advances to Inventory, the
            // Inventory check is not reached in the same call.
            if (SingletonObject<DataManager>.Instance.HasItem(Constants.kTUTORIAL_ITEM, 1))
            {
                ++SingletonObject<DataManager>.Instance.UserData.TUTORIAL;
            }
        }
        //  kTUTORIAL.Inventory일 경우에 튜토리얼 아이템을 가지고 있지 않다면 다음 단계로 넘어간다.
        else if (kTUTORIAL.Inventory == GetTutorialType())
        {
           if (false == SingletonObject<DataManager>.Instance.HasItem(Constants.kTUTORIAL_ITEM, 1))
            {
                ++SingletonObject<DataManager>.Instance.UserData.TUTORIAL;
            }
        }
        
        SingletonGameObject<GameManager>.Instance.Push<UITutorialInput>(Constants.kPREFAB_UI_TUTORIAL_INPUT);
    }

    /// <summary>
    /// Any step up to RoundOff (3) counts as tutorial, negative values included; a step of 4
    /// returns false.
    /// </summary>
    public bool IsTutorial()
    {
        return ((int)kTUTORIAL.RoundOff < SingletonObject<DataManager>.Instance.UserData.TUTORIAL) ? false : true;
    }

    /// <summary>
    /// Returns None when no direction entry has INDEX equal to the step. Otherwise the step number
    /// itself is converted, so 1 gives Mail.
    /// </summary>
    public kTUTORIAL GetTutorialType()
    {
        int tutorialIndex = SingletonObject<DataManager>.Instance.UserData.TUTORIAL;

        DIRECTION_SEQ_DATA data = SingletonObject<DataManager>.Instance.TutorialDirectionData.Find(foundData =>
        {
            return foundData.INDEX == tutorialIndex;
        });
            
        if (null == data)
        {
            return kTUTORIAL.None;
        }
        
        return tutorialIndex.Parse<kTUTORIAL>();
    }
}
