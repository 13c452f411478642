/*
 * Validates a Google store purchase by invoking an AWS Lambda function. The receipt, signature and
 * transaction ID are sent to it as a JSON object. The function's text reply is then mapped to a
 * GR_IAP_Validation value, which is passed to the caller's callback. One Lambda client is created
 * on first use and shared by all later calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Amazon;
using Amazon.Runtime;
using Amazon.Lambda;
using Amazon.Lambda.Model;
using MiniJSON;
using System;

public class GRInAppPurchaseLambda : MonoBehaviour
{
    private static IAmazonLambda _lambdaClient;

    private static IAmazonLambda Client
    {
        get
        {
            // The client is built once with GRCognito.credentials in us-east-1, so those
            // credentials must be ready before the first Invoke. Later changes to them are not
            // picked up.
            if ( _lambdaClient == null )
            {
                _lambdaClient = new AmazonLambdaClient( GRCognito.credentials, RegionEndpoint.USEast1 );
            }
            return _lambdaClient;
        }
    }

    public static void Invoke( string functionName, string transactionID, string receipt, string signature, Validation_CallBack callback )
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add( "store", "google" );
        dict.Add( "data", receipt );
        dict.Add( "signature", signature );
        dict.Add( "transactionID", transactionID );

        IAmazonLambda lambdaClient = Client;
        InvokeRequest lambdaRequest = new InvokeRequest();
        lambdaRequest.FunctionName = functionName;
        lambdaRequest.Payload = Json.Serialize(dict);

        // The callback is invoked without a null check, so callers must supply one.
        lambdaClient.InvokeAsync( lambdaRequest, ( responseObject ) =>
        {
            if ( responseObject.Exception == null )
            {
                // The reply is decoded as ASCII and matched case-insensitively. "success" is
                // tested first, so a reply containing both words counts as SUCCESS. A reply with
                // neither word, or an invocation exception, gives UNKNOWN.
                string returnValue = System.Text.Encoding.ASCII.GetString( responseObject.Response.Payload.ToArray() );

                if ( returnValue.ToLower().Contains("success") )
                {
                    callback( GR_IAP_Validation.SUCCESS );
                }
                else if ( returnValue.ToLower().Contains("failed") )
                {
                    callback( GR_IAP_Validation.FAILED );
                }
                else
                {
                    callback( GR_IAP_Validation.UNKNOWN );
                }
            }
            else
            {
                callback( GR_IAP_Validation.UNKNOWN );
            }
        }, null );
    }
}
