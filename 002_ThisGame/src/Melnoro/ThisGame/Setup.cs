/*
 * Supplies the game's interface manager and sequence handler. Each is created on its first request
 * and kept in a static field, so later calls from any Setup instance return that same object.
 */
using UnityEngine;

using Melnoro.Config;
using Melnoro.Resource.Infrastructure;
using Melnoro.Sequence;
using Melnoro.Sound.Infrastructure;
using Melnoro.Ui;

using Melnoro.Sequence.Impl;

namespace Melnoro.ThisGame
{
public class Setup : IGameSetup
{
    private static IInterfaceManager interfaceManager;

    private static ISequenceHandler sequenceHandler;

    public IInterfaceManager CreateInterfaceManager()
    {
        if (interfaceManager == null)
        {
            interfaceManager = Melnoro.Ui.Rue.InterfaceManager.Create();
        }
        return interfaceManager;
    }

    public ISequenceHandler CreateSequenceHandler()
    {
        if (sequenceHandler == null)
        {
            sequenceHandler = new SequenceHandler();
        }
        return sequenceHandler;
    }
}
}
