/*
 * Scores how closely a label's position along its owner matches a target fraction. The fraction is
 * picked from the owner's ratio code, and the label's position is read from its placement model.
 * Owners of type gAYd always score 1.
 */
namespace qAP9
{
    using System;

    public class EdgeRatioShownToLabelDistanceProvider : aV4M
    {
        public EdgeRatioShownToLabelDistanceProvider()
        {
        }

        public virtual double CalculateDistance(dq4m labelObject)
        {
            object owner=labelObject.Owner;

            if (!(owner is gAYd))
            {
                PAYe iLabel = (PAYe)owner;

                sbyte ratio = (sbyte)iLabel.mj2H.gjfq();

                DqSw model=iLabel.hjez;

                double preferredPosition=0.0;
                // Stays 0.5 for ratio 3 and for any code outside 1 to 4.
                double fuzziness=0.5;
                
                switch(ratio)
                {
                case 1:
                    fuzziness=0;
                    break;
                case 2:
                    fuzziness=1;
                    break;
                case 3:
                    break;
                case 4:
                    fuzziness=0.5;
                    break;
                }

                // Models that are neither GlRw nor VqSo keep a position of 0.0.
                if(model is GlRw)
                {
                    preferredPosition=((GlRw.OlGP)labelObject.djeQ).b();
                }
                else if(model is VqSo)
                {
                    int model2=((VqSo.JqSZ)labelObject.djeQ).a();

                    // Codes 3 and unlisted codes leave the position at 0.0.
                    switch(model2)
                    {
                    case 1:
                    case 8:
                    case 64:
                        preferredPosition=0.05;break;
                    case 2:
                    case 16:
                    case 128:
                        preferredPosition=0.5;break;
                    case 3:
                        break;
                    case 4:
                    case 32:
                    case 256:
                        preferredPosition=0.95;break;
                    }
                }

                // Score is 1 minus twice the gap, so it can go below zero: target 0.5 with
                // position 0.05 gives 1-0.9=0.1, and target 0 with position 0.95 gives -0.9.
                return 1-Math.Abs((fuzziness-preferredPosition)*2);
            }
            else
            {
                return 1;
            }
        }
    }}
