using CymeMex.Models.v1;
using CymeMex.Models.v1.VikingActions;
using UnityEngine;
using CymeMex.Utilities.Shared;

public abstract partial class IntentFactory
{

}
