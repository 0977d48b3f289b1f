/*
 * Lists easing curves: Linear plus seven families (Power, Back, Sine, Expo, Circ, Elastic,
 * Bounce), each in In, Out, InOut and OutIn forms, 29 values. Values are implicit from 0, so
 * reordering renumbers them.
 */
namespace JalriNor.Logic.Actions {
    public enum ZEaseType {
        Linear,
        PowerIn,
        PowerOut,
        PowerInOut,
        PowerOutIn,
        BackIn,
        BackOut,
        BackInOut,
        BackOutIn,
        SineIn,
        SineOut,
        SineInOut,
        SineOutIn,
        ExpoIn,
        ExpoOut,
        ExpoInOut,
        ExpoOutIn,
        CircIn,
        CircOut,
        CircInOut,
        CircOutIn,
        ElasticIn,
        ElasticOut,
        ElasticInOut,
        ElasticOutIn,
        BounceIn,
        BounceOut,
        BounceInOut,
        BounceOutIn,
    }
}
