/*
 * Lets WCF configuration attach a CumulusMessageInspectorBehavior, creating a new instance each
 * time the behavior is built.
 */
using System;
using System.ServiceModel.Configuration;

namespace TorvaDor
{
class CumulusMessageInspectorBehaviorExtensionElement : BehaviorExtensionElement
{
    public override Type BehaviorType
    {
        get
        {
            return typeof(CumulusMessageInspectorBehavior);
        }
    }

    protected override object CreateBehavior()
    {
        return new CumulusMessageInspectorBehavior();
    }
}
}
