/*
 * Checks that an event takes only the first listed transition out of the current state, logging
 * exit, operation, then enter. The assembly attribute stops parallel runs across all test classes,
 * which share singletons, saved prefs and Console output.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FsmTests
{
    [Fact]
    public void EventsFollowTheFirstTransitionFromTheCurrentState()
    {
        List<string> lLog = new List<string>();
        FsmState kA = new FsmState("A"), kB = new FsmState("B"), kC = new FsmState("C");
        foreach (FsmState kState in new[] { kA, kB, kC })
        {
            FsmState kCopy = kState;
            kCopy.Enter = () => lLog.Add("enter " + kCopy.InstanceName);
            kCopy.Exit = () => lLog.Add("exit " + kCopy.InstanceName);
        }
        FsmEvent kGo = new FsmEvent(), kOther = new FsmEvent();
        FsmManager kFsm = new FsmManager(kA, false);
        kFsm.AddTrans(kGo, new FsmTrans(kB, kC));
        // Listed before A→C, so this one wins from A and A→C never fires.
        kFsm.AddTrans(kGo, new FsmTrans(kA, kB, () => lLog.Add("operation")));
        kFsm.AddTrans(kGo, new FsmTrans(kA, kC));

        // kOther has no transitions, so nothing changes.
        kFsm.OnEvent(kOther);
        kFsm.OnEvent(kGo);

        Assert.True(kFsm.IsStateActive(kB));
        Assert.Equal(new[] { "enter A", "exit A", "operation", "enter B" }, lLog);

        kFsm.OnGoBack();
        Assert.True(kFsm.IsStateActive(kA));
        kFsm.OnGoBack();
        Assert.True(kFsm.IsStateActive(kB));
    }
}
