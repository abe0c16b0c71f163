/*
 * Carries card payment data between the app and its service. Secure3DModel holds card, merchant
 * and transaction fields and renders them into a hidden-field form that posts to a fixed external
 * 3-D Secure endpoint. JsonResultModel pairs such a model with a Code, and PostPaymentCytelixModel
 * carries card details with a numeric expiry.
 */
namespace Fenrinia.Core.Cytelix
{
    public class Secure3DModel
    {
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantCity { get; set; }
        public int TransactionId { get; set; }
        public string ForwardPath { get; set; }
        public string Card { get; set; }
        public string Expires { get; set; }
        public string CVV { get; set; }
        public string CardType { get; set; }
        public string Total { get; set; }

        /// <summary>
        /// Each placeholder takes the matching argument by position, so reordering the argument
        /// list swaps form fields; TransactionId fills Reference3D. The form targets a frame named
        /// TheIFrame, so the response lands inside the host page only if that page has a frame of
        /// that name.
        /// </summary>
        public string GetFormHTML()
        {
            var s3dHtml = string.Format(@"
            <form id='TheForm' method='POST' target='TheIFrame' action='https://eps.banorte.com/secure3d/Solucion3DSecure.htm'>
                <input type='hidden' name='Total' value='{0}' />
                <input type='hidden' name='CardType' value='{1}' />
                <input type='hidden' name='Card' value='{2}' />
                <input type='hidden' name='Expires' value='{3}' />
                <input type='hidden' name='CVV' value='{4}'>
                <input type='hidden' name='Cert3D' value='03' />
                <input type='hidden' name='Reference3D' value='{5}'>
                <input type='hidden' name='MerchantCity' value='{6}' />
                <input type='hidden' name='MerchantId' value='{7}' />
                <input type='hidden' name='MerchantName' value='{8}' />
                <input type='hidden' name='ForwardPath' value='{9}'>
            </form>", Total, CardType, Card, Expires, CVV, TransactionId, MerchantCity, MerchantId, MerchantName, ForwardPath);

            return s3dHtml;
        }
    }

    public class JsonResultModel
    {
        public Secure3DModel Secure3DModel { get; set; }
        public string Code { get; set; }
    }

    /// <summary>
    /// Card data sent to the service for an Cytelix payment; month and year are separate integers.
    /// </summary>
    public class PostPaymentCytelixModel {
        public string Code { get; set; }
        public string Number { get; set; }
        public int ExpiresMonth { get; set; }
        public int ExpiresYear { get; set; }
        public string CVV { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
    }
}
