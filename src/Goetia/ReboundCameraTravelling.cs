namespace Goetia
{
    using UnityEngine;

    /// <summary>
    /// Each axis is handled on its own. If the view at the target would cross a bound, that axis
    /// keeps the camera's current value. Half-width is aspect * orthographicSize. For example, size
    /// 5 and aspect 1.6 give 8, so with CamMaxX 20 a target x of 13 would reach 21 and x stays put.
    /// </summary>
    public class ReboundCameraTravelling
    {
        /// <summary>
        /// Cette méthode permet de gérer le retour sur le joueur lorsque la caméra a atteint son centrage max
        /// sur la position.
        /// </summary>
        /// <param name="newPosition">Position sur laquelle on tente de se déplacer</param>
        /// <returns>Nouvelle position avec le rebond gérée</returns>
        public static Vector3 ReboundCamera(Vector3 newPosition)
        {
            var orthographicSize = Camera.main.orthographicSize;
            var ratioCamSize = Camera.main.aspect * orthographicSize;
            double posX = newPosition.x;
            double posY = newPosition.y;
            var newVect3 = newPosition;
            if ((posX + ratioCamSize > GameSingleton.Instance.CamMaxX &&
                 posX - ratioCamSize < GameSingleton.Instance.CamMinX)
                || (posX + ratioCamSize > GameSingleton.Instance.CamMaxX ||
                    posX - ratioCamSize < GameSingleton.Instance.CamMinX))
            {
                newVect3.x = Camera.main.transform.position.x;
            }

            if ((posY + orthographicSize > GameSingleton.Instance.CamMaxY &&
                 posY - orthographicSize < GameSingleton.Instance.CamMinY)
                || (posY + orthographicSize > GameSingleton.Instance.CamMaxY ||
                    posY - orthographicSize < GameSingleton.Instance.CamMinY))
            {
                newVect3.y = Camera.main.transform.position.y;
            }

            return newVect3;
        }
    }
}
