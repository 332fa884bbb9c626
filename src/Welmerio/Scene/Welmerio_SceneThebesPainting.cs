/*
 * Sets the painting objects and the amulet-linked objects from the current profile, 1.2 s after
 * Start. While FlowerPainting4 is collected and ThebesDefeated is false, Paintings are shown and
 * PaintingMessages hidden, and otherwise the reverse. Amulet.ObjectsToActivate follow whether the
 * amulet's Id has been collected.
 */
using UnityEngine;
using Welmerio.System;
using Interaction = Welmerio.Interaction;
namespace Welmerio.Scene
{


    public class Welmerio_SceneThebesPainting : MonoBehaviour
    {
        public GameObject[] Paintings;
        public GameObject[] PaintingMessages;
        public Interaction.Welmerio_PickableObject Amulet;

        void Start()
        {
            // Invoke looks the method up by name, so the string must match startD exactly.
            Invoke("startD",1.2f);
        }

        void startD()
        {
            Welmerio_ProfileManager cpm = Welmerio_ProfileManager.Instance;

            if (cpm.CollectedObject(Interaction.Welmerio_Object.Id.FlowerPainting4) && !cpm.CurrentProfile.ThebesDefeated)
            {
                //Mudar a pintura para o sprite animado
                activatePaint(true);
            }
            else {
                activatePaint(false);
            }

            //Se cpm já tiver o amuleto, ativar objetos associados ao amuleto
           
            if (Welmerio_ProfileManager.Instance.CollectedObject(Amulet.Id)){
                activateObjects(true);
            }
            else {
                activateObjects(false);
            }
            
        }

        void activatePaint(bool a)
        {
            for (int i = 0; i < Paintings.Length; i++)
            {
                if(Paintings[i] != null)
                    Paintings[i].SetActive(a);
            }

            // PaintingMessages may be null or empty and is then skipped. Paintings and Amulet have
            // no such check.
            if (PaintingMessages != null && PaintingMessages.Length > 0)
            {
                for (int i = 0; i < PaintingMessages.Length; i++)
                {
                    if(PaintingMessages[i] != null)
                        PaintingMessages[i].SetActive(!a);
                }
            }
        }

        void activateObjects(bool a)
        {
            //Ativar objetos associados ao amuleto
            for (int i = 0; i < Amulet.ObjectsToActivate.Length; i++)
            {
                if (Amulet.ObjectsToActivate[i] != null)
                    Amulet.ObjectsToActivate[i].SetActive(a);
            }
        }
    }
}
