/*
 * Supplies the App class with two groups of read-only values: base64 image strings exposed as
 * static expression-bodied properties and methods, and configuration accessors that look up
 * entries in Models.Setting.Settings by their Description text. Nothing is cached. Every read
 * re-evaluates its expression, so the setting accessors reflect whatever the settings collection
 * holds at the moment of the call, and no call order is required. Most image members forward to
 * BlankBase64, so callers receive identical strings from them. The assembly-level XamlCompilation
 * attribute asks Xamarin.Forms to compile XAML at build time for the whole assembly.
 */
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using System.Linq;
using Com.OneSignal;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace RalmeLio
{
    public partial class App : Application
    {
        #region Base64
        /// <summary>
        /// As a static expression-bodied property, this returns the same literal on every read
        /// without storing it in a field. It does not forward to BlankBase64 the way FenceBase64
        /// below does, so code that needs this distinct image must use this name.
        /// </summary>
        public static string FenceMarker => "iVBORw0KGgoAAAANSUhEUgAAAIIAAACCCAYAAACKAxD9AAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAyJpVFh0WE1MOmNvbS5hZG9iZS54bXAAAAAAADw/eHBhY2tldCBiZWdpbj0i77u/IiBpZD0iVzVNME1wQ2VoaUh6cmVTek5UY3prYzlkIj8+IDx4OnhtcG1ldGEgeG1sbnM6eD0iYWRvYmU6bnM6bWV0YS8iIHg6eG1wdGs9IkFkb2JlIFhNUCBDb3JlIDUuMy1jMDExIDY2LjE0NTY2MSwgMjAxMi8wMi8wNi0xNDo1NjoyNyAgICAgICAgIj4gPHJkZjpSREYgeG1sbnM6cmRmPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5LzAyLzIyLXJkZi1zeW50YXgtbnMjIj4gPHJkZjpEZXNjcmlwdGlvbiByZGY6YWJvdXQ9IiIgeG1sbnM6eG1wPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvIiB4bWxuczp4bXBNTT0iaHR0cDovL25zLmFkb2JlLmNvbS94YXAvMS4wL21tLyIgeG1sbnM6c3RSZWY9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9zVHlwZS9SZXNvdXJjZVJlZiMiIHhtcDpDcmVhdG9yVG9vbD0iQWRvYmUgUGhvdG9zaG9wIENTNiAoV2luZG93cykiIHhtcE1NOkluc3RhbmNlSUQ9InhtcC5paWQ6RTY0OEE0RUJBMUYwMTFFNkEyREJFN0ZGODRCRjFGOTkiIHhtcE1NOkRvY3VtZW50SUQ9InhtcC5kaWQ6RTY0OEE0RUNBMUYwMTFFNkEyREJFN0ZGODRCRjFGOTkiPiA8eG1wTU06RGVyaXZlZEZyb20gc3RSZWY6aW5zdGFuY2VJRD0ieG1wLmlpZDpFNjQ4QTRFOUExRjAxMUU2QTJEQkU3RkY4NEJGMUY5OSIgc3RSZWY6ZG9jdW1lbnRJRD0ieG1wLmRpZDpFNjQ4QTRFQUExRjAxMUU2QTJEQkU3RkY4NEJGMUY5OSIvPiA8L3JkZjpEZXNjcmlwdGlvbj4gPC9yZGY6UkRGPiA8L3g6eG1wbWV0YT4gPD94cGFja2V0IGVuZD0iciI/PjsrKmsAAAnHSURBVHja7J1ZTBVXGICPLHLh3sumXECtQVEaXIjYhKrEWNdoaluJPNg0jTSN+gCNqUldqr40JGofmtqOSd1STePy4NqmkVrUNEZrSNUErVYFpaIioPTCvZd96fyT0bgAypwzZ50/URPN4Ny533z/f878c86gnp4eJHNcut8SW17XNqG2udP3oKXLV93a5bve2pXc3zHz4gdfgT+zh0RdTY4Jr0tPGHw7wxfVLfN1GiQbCDfr2sJ+rwrN+quhLetCsHOU+ddFmD9Wg98WJ7n+nKTDkT8httwBgeMv/1Rd6xTzbi+y8b8zoJjiibjz7gh3qSxQCA3CiRuBMSXVzbNO+tsn2vzl9wtFQWr0qTW5Q485IDAAYOetwBIKd78yQAgFAhR+e683LWFoAGmBEAaEbWUNc7S7oQ84BeAlIFLCBwVXj4vbveBNb4UDAqFCcG3Z4y85SgMDAgJGGsUzkvY7IGDEoatNWRv/aVwmIAAv2WF7btJ6nuciuAVhy7lHi/bUtMwWHILngPhmYvxWXlMFlyB8UlKzypwMkgWCpzAUjXQfL8xJLOXtxCIcCKhGkV7womBHt4e3UUWYAwF9GCDlQepzQFAXAm5h4CI1rCytXU4Lgnnxg5E3MgyNiY3s9d8vP25D1a1dSB+u0oABZd0IXOWhgGReLNo9UTTFE4FmJEejLF8Umjw8+rWPa9RBKK9pReX1behUXaudYGj7pg5dr59bk7IgnL0TSll+sWE9aQj0cTvKHx6D8jK8aFh8JJGfeel+CzpSEUSH61uJXwf9fDefyRuxTlkQZh69t+lhV89akgAsTfOgvEwvinOF23LOD/wd6Ke/GxFonaQVoBlm65zkHcoVi1AX6BB4SP28xUkudGxBKirIjrcNAggwjD70Q7rOjbRDql6AB2kwk6oUCPAYmdQTRLDAjrcSUfGMJFsBeDGg3vhxfioqGukmBsO2W00fKgXC19caPyUBAdyR+2Ymo+mj3KyuHyrMSTRABCBxAwzJakhJHYQ9l/3TSKQEgODbd3zEikGcABC35yaRgMGYX4C+C+lB2FsVfA/XBlAPgJZppoJXRYY+PCUFAzTfSA0CCRuACb54OxHxGKRggPqJthXCRLJBpm4ASAc8maA3GL6alIBthSMVwYVSggBDI1wbbM4ZwjUEz9YMa9K9WD/jcH3rVClB+PVeaA6ODeDCwt0mSsB8Bu48A6RSqUCAvsNn3jqylBLgwooW6yZj1TJFP99vniUVCPAWEo4NNmQnIBEDDFaQGm35eGjYhZtIGhDgPUSrx8Jj44E8NeQtPh4fh2UF8yaSAwSctJCf7kEiB0x44VgB5ybiCgR4roBTG7CcPiYVeWO9TG4irkC43diRZrU+mO1zIRkCagWcEQSNySXbQbjZ1DHa6rFz09xIloAuKat1Aiz0ITwI5uNmS2lBpHmDV8U0jIK3osmwqvjFopUY541EMgUO1IGObo/QIODktr66jEUOGArTtCo3IITau2OsFopZEqWFp1bgGG5bQaj0Wy8UPZFh0oHg5vgzcXtmGRIaAQduu4eQ8t12HMfoBMupoUhZIzjhpAZpQy+eHRAGGo32v4RKPfTi2eqhml5fBIUFAefkKx+3Owp5vnjuFhYEvTiqsnpsbbBTui+zoqmD23OjkRo0SyA0y5carAWsgZDpCq8VGgScd/5hwQqZohFj8Y03XOF1whvBKs0n/e1SFYzn/222Xh/ERt4WHgQcmmHFElmi/JF1w42Os15rcQMC7IJi9djf7jZLAQGYraTOMtQa7CAjPAhZPgMESwUjLFMjQ3qAtPCwy9rKNLB8L42le20HAXeRqKPXA8KDsPOW9c+Qmxh1RZbho7EXktVj91YFhbbCiRsBnBXZtNwUV5k0IJgfxlJ6AKWKbAUcG0DQWoORCgi4H2ZLZQDenxQOgj2X/VjrM+KYlEsQIGB7G5zjN11qEAoCABfSGkZQSwtUQZib5j5tNT1AXAh2wiqtwgwXAVyrIwUImIijuTQvNRBg9AB7JWLdIndDRvHFe/xw8T8DXJyP+v7wmNM0z5lqP8JnE+N34VgBYtUVP9f1wpZzj7BXZYW5g4Ls+PPSggBWeLLvMk6sOFfPJQwkIIAbZWma5xfa5069Q2lpZuxBXCtA7gUYeEoThCAwagPaNmACAikrAAyQJmCIxrowXFlaS2qRbm3ZWO9BFp+DSc8iCSs8O8cAX8QDP/3un7N3QmjRiRrjkTmJoD1SYA4CWMGcLCECA3wRH52pNexAYzoaoNvwRz1afhFviMiLDSCY7teQeaj6e2TDph127dlg014NT2yw8cjCYcWsvgumezrBbKN5UYnBAHcopAuY1Zvvc6Fpw6Kxlt8Bw8Bj5JLqZmIpgDcbMDeCXVbozRK5iVHGq/bwlnWKO6LPVd1hWFob6jTeQYC+SRu//KehF88rWO7ewtwIdlmhN0sYezHBr0ruZiY1s3hmGszfdOJtR1TaAUNp1ju8cQGCAUO69wCpEYRgwYUNuAEBZtJgft2xgeIgQJjz6ypZQSvMMh7CIQcEda2gQZFMoztZOBBUswJvRTJXIIAVaLzwyYMNeDsp7hbKMGfYNMcGioMAT98ktoJWNNJ9nMcT43LpHFmtAMVwYU5iqQOC2lZg0oImNAgQn4+P2yWTFVg0pEoBwvRR7ockWtocGwgOgjGvQLClzbGBwCCQanRlbYPCsbEHeD9J7ldeFd0KUPTmT4gtd0AgZwURYWDegiYNCBCs27hwbMCqPV1KECDM+XnNsYHiIIjW0gZvfotiA6FAEMwKmvnmN3JAUNgKPLWgSQkChPn0jmcrcNOQKjUI8PSO55Y2EW0gJAgQHLe0CWkDYUHgtNHVaEET0QbCgsCrFUR+a0tYEDizApcNqUqAALF6XNxuXqwg+jucQoPASUub8DYQHgQI1o2ukJ5keKNbeBAYW4H7FjRlQGBpBRFa0JQCAazAoKVNGhtIA4Ixr0C5pU0mG0gFAuVGV6lsIBUINK3Aar1kBwS+rCBUC5qSINCwgkgNqUqDAFawsaVNShtICQKEXTN9stpAWhAgbLCCtiE74TtZr5e0IJC2gqgtaMqDQNgKwragOSCYViDRvCK7DaQHwRhO4re0SW8DJUDAbGnTYMsh2W2gBAi4ViiekbRfhWukBAgWrSBFC5oDwgthLl8zICuotKmIMiDA8jUDaGlTygZKgQAxkJY21bYYUgqE12x01cythZADgsJWkK0FzQGhHyvAsjZ92UC2FjQHhH7CXNZGc2ygOAh9tLQpawNlQYB4saVNxoZUB4SBW0HaFjQHhAFYQeYWtNeNCJU/PFgBni7mprjKkOLxvwADAPbASyF+3CnGAAAAAElFTkSuQmCC";
        /// <summary>
        /// Returned verbatim as base64 text. A consumer has to turn it into bytes, for example with
        /// Convert.FromBase64String, before building an image from it.
        /// </summary>
        public static string NewBase64 => "iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAYAAACqaXHeAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAFOSURBVHhe7ZsxS0JRGIbvLS2Uxmpob2npb4ir/oB+kUtzEDS0tCZtLQ0RcaHZhmhtc1NQg9uznDOV9wsuvO8D8nyLIC+eFz1+lkUwt9Viw1jT3WUIYny+H/qad7AsDgDLEt4BN69pB4zOVkzb8fSZlsjkee+Ysebhovxi3AofASyLA8Bh9Lrpo+34HYBlcQBYFgeAZXEAWBYHgGWRD6C8e0u/v0czPG12HzCdBV8qZvgIYFncAXkHND2zbSfvFB8BLIsDwLI4ACyLA8CyOAAsiwPAsjgALIt8AH++E5wvGOCwnz59uUrXjpreL1y+pEsGJwdrph+a7iD4CGBZ3AH41wyuN0eMNfmeXvQdY94Bjx8d7wlG4gCwLOG7wtEdcFWlHXD/7g4IxQFgWVrfAflvef7PUDAOAMviALAsDgDL8u+fA6Lx54BgHAAWpSi+AclBSw80bQBhAAAAAElFTkSuQmCC";
        /// <summary>
        /// Holds its own literal like the other distinct images in this group. Editing it affects
        /// only this member.
        /// </summary>
        public static string StartBase64 => "iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAYAAABzenr0AAAAKnRFWHRDcmVhdGlvbiBUaW1lAERpIDIgU2VwIDIwMDMgMTU6MjM6MDIgKzAxMDBWp9UUAAAAB3RJTUUH1gUXDgA4LwEgUAAAAAlwSFlzAAALEQAACxEBf2RfkQAAAARnQU1BAACxjwv8YQUAAAU3SURBVHjatVfNb1RVFP/d9zFT2lqgFEIACZFA3FWNiTExJsZo2LHy/2BH3PIXuCNhY9LExIUJC+PChQhB1EYbEaQUaZGWIMxHp53pzPu6X57z5r3xlc60nQZOc/LudO5953d/v3POvSNQsMuXLx9vNpufr62tfdhqtY6urzdRr9VXGrXGl3N//v4VTWmTa3KLF+zjb46/l3Scz6y1b2ltDilphdQ2MLGu07gCmDvzFxszhXek5uWDq1ev+hT4x3Pnzp05efIkfN9HpxOg2vr38Bc3L75zxD/ziTtu5oUQzxOtN2hJorQdsR6mHGE/nRo9+tHYsSlRDSpwHIl9nouxko+SPwKP3nXz1l927Kz/tPO3vEFrG/kmegCWl5fdiYmJ09PT06hWq3j8+HHqP137Gcm7Skx/cPa8SvT5OJRIEgOjLbQBlKGnN4KVoI6lf67jyPg4Du0bpcD74PoOJqdGcOLEMVy7dkeET9XbFGqBvEmuOK6TA7hw4UJMu16XUqLdbqNer6NWq1GwGGutALFWOHhoFPunShg/YOCPBmiaCubq9/D1ve8xt3IbvutB0F/RDAPUGlEorYnsgWzTPQmd4mTSrxoEATzPg+u66dPzXSD06CW0a2Ng6YXWdl/BoVzhwHdovnAxyHhtpGVEypts5/0BkG0C4DgOPNIRkYCUpl/u7WiCUCqlkYQ6T77BAIiqaqfTSQOzMwh2SJf0NvT98ACYpziWUKHucOKyKsVviwBIAVsLwzCtgCIIETtQsgtciGGCdy2KFFRgAxrK7QCwxhUGsIkBjwF0GeCE2osEcZwQABPsxAADSHOAGchzgAG4qkQ5oEnLLqXDAWAJFGRkot0wkALIGeDFvu/BSdysCvQwsXsWBDFMiGhHBuI4TiXIky+XwdEelGYGzDBxNzFgIxvvCGBjY+M5VYHtlWBWjq4sUYZ2q2DYJOT5QSBhwzR4LkH/MkySpEosaEadS5A2JONBKpPJYLcN5ri0xmfpnMzdtAzRBbCFAa/44dKlS+2ZmZkWAZnk3edJ6NOfTmwKYDsG+LvKwwBP1lpwaDw+VsapUy2sroa8d5kB0AMBoNsLOBEnixJ4ns8apjIIwQkqUmeG0qIgHi31q8a9yAbX5bfqtmnQ5wivdcTiVGMcB7EfS6jTzHVkh9AgAGwM4E0uxVwKroT2qsSziXVO1LQalEoQtBMkbQ1vTcDUrY1/U9/JG6ZK75gjX6RDN8Eyxmi8Pwv8ECzGdgC4FKMo6nXDlIGyi/aswP1fHswqq2M6khzjCM9Schuqb7Nq1+UD0zBPLff7P8hvkT/P6OYYPrpctbNEHCxBxgAmJyf/L0dKpsMLr+Phr08etIPwGc1ZzZJJZGuSjN4V8iXyyouBBtkWBvhA4l6QJ2GvF5QclEZKxHtK7+2MyhyAyUCEme+6YfSVIG9GPQkyMPR0Mhp5hxt93jf0YbEFAFdBkYFchgyIX9BzL2fzFnvxQkJHZ1ThJOxRX3j6nJlAmdwdPtQuAdB9kNtxrwrybsheIqMppX7rXhoAuh1zO1a9NkxS5MczjcuvHMCVK1c6tNEm347T21DWjHhMQBhA+ZUCQLeEasWbUd6SCcAouknI6/ZwOdsdAN41y7C5G3alKErwaqqATSk1/+jRI5TL5dRZBuoPln6scC/v+9twr9a3nEj/BWrHb8zPzx9dXFw0d+/evT87O/vD0tISn2jc6xfJo5cBYJCOTPUb5O+Tn86Acv9fyADwQaN2E2CvAPj/rPVB8rHsM9/puP22X1Zwtv8Azc3WwWDpyhIAAAAASUVORK5CYII=";
        /// <summary>
        /// Holds its own literal, separate from StartBase64 above. The two can change
        /// independently.
        /// </summary>
        public static string StopBase64 => "iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAYAAABzenr0AAAAK3RFWHRDcmVhdGlvbiBUaW1lAERpIDI5IE1yeiAyMDA1IDE2OjM2OjQ2ICswMTAw8qF9IAAAAAd0SU1FB9YFFw4ANCa3bHsAAAAJcEhZcwAACxEAAAsRAX9kX5EAAAAEZ0FNQQAAsY8L/GEFAAAFS0lEQVR42r1XS0trVxReSTTGF75BQUGhFp1cxIFSuA6KcNsiHSidOPIfCIIgWIQORMSJQ9GOnFgHrTOdthQt2IpWK4KoFOsrJr5j4ivJud+3c5Y910Sv9Na7YXFOzll7r29939prn7jEMUZHR7NOT0+/PTs7+yIUClVcXFy4/X7/fiAQ+GF5efl7uJzDYjBL3h2uqamp15eXl9/g/lUsFiu4vr62bm5uwnd3d0H8PsRaPw8MDEzjfQQW14lpzlXcbvdkU1PT1zU1NZKRkSFXV1eCicXz8/Ov4vH459nZ2X9aluXHgiFcbzDFByvxeDxf5ufnv3ZhAKhEIhFpb2+XiooKswYSkunp6Tb47sFWYBcpASDIJ3V1dQL0srW1Jdvb2zI7OyvIRBoaGt6kpaW9yczMFJ/PJ4hFf8EzKS4uZgCZmJiQkpISSU9PN8+LiorMuuXl5TI5OXmH289gO48CQGYBZFyLqxwfH0swGBRQKKurq7K2tmZY4cKNjY3S3d1NdgxYAtzc3DTAwIYBxysBglXDCCyMEHkwjzOmE4ALEwJ0zsnJMYHUNGMCYHYEyMV5pUEOE4hXGt9xDp9x3N7eEgC1j9r149I6cgLAXCvIjPLy8sxkGjPRoATBQVYeDgblc2peVVUlGxsbRvvS0lLzHutecaqzAJMkQIAAKlnKysrug9OYFWnmlWB47/V6hfVAP2bIexSwtLa2Sn19vfT29hoZ+T4rK4s+1yTjSQDcMmSAQRhYQVRWVkpbW5ug0g0T9BkeHhaCZZ0w25aWFmlubjbvyQLnKkBKd81J7wOAEdDJTgaYIWXh9mTm4XBYBgcHjY/STh/eUyYyRSB8r7/hc5tKArfzB6g9ZK2QAZ3MIuTCNFLPwcy4qGqvhajVT5D0VWD0wbq3DgaslAzAyY/sLAR3OSXgIlrddsMywXQXRKNR855ULy0tcc9LZ2enFBQUGCAzMzMyNzcXtRmIPSoBZDqExbG4xykDF6fW7GyUQkGwyslWdXW17O/vS1dXlwFJID09Pfc1YHfEO5sB61EAQ0NDl+Pj4yHQne/sA7T+/n7TH7TLMUtmTgYo29jYmGlM7H5aO9qIWKxITBl4sghJfwDO+UqzdjZmzuZCfW1NVTYjEX20PRMkfR3M0if2nF1AugOog0+dNaBm9wpj2gvsOeY92eBZgENLcPKZGlB54K8AYu8FwMVJswZmRhpYjbuCDYbvVaba2tr44uLij+vr6xHMieTm5roAKAd+vqOjozNJHEJPArCQRZC0YvI9A7yyCan+zHh3d9dozp7ADDEntrKy8hN2wTHW+R22dX5+HoNftiQOIbbibZuFxxlQAIWFhUnnAfT9DXpeAoB7ZGTEAxYsNhhkd46sQycnJ8zyD9g8m5qtdzrMa9+HnyWBdkOVgFnv7e0JPkyY1T7c/PZCeqoxq1PYP7C/YWQhai95I0+MJADYWgaAdkOaaoyi46LLsAU7GwUQt0Fc2QHj8syRBAAF5qcED88DW4Y0O0hQEt+H75D33KDO4X74AE3jEAxYD09EXtP5MKGp2w7otP80kgCgyAJ2O07FAIvJm2re/wagr6/vAlqHtY0SiLLhTXSelwWAEeOnGQuRhfdgN/g+BgAOypBUiGAi0wHA9WIA2IwIQLefA0DWx2DA0vNAe4Gj3zO4cxe8DAM4Olfwz4jngrZgNijr4ODgL0lxpn/ISKkjjtH8jo6O7/Bl8xWaUhYOlJ2FhYWNnZ0dtttfYL/CTl4MgCQ6ZBmsAVYtiT+hDLgOW4Udyr+9/kUAKAgeozmSkIq9PiQpTrQPGW8BZQtVCvV+BbkAAAAASUVORK5CYII=";
        /// <summary>
        /// Holds its own literal. The similarly named StopXBase64 below does not share it and
        /// resolves to BlankBase64 instead.
        /// </summary>
        public static string StartXBase64 => "iVBORw0KGgoAAAANSUhEUgAAADIAAAA0CAMAAAD/uJueAAAABGdBTUEAALGPC/xhBQAAAwBQTFRFUFFTfIKHgoeKYWRoubq8TE5Q5ujoUlBS+/v7qq2w6Onqio+TgIaNmaGniJCXCAgIio6TkZSYUlFSe4CFx8jJOTk6kpmfoKKlcnZ5lJWX7O3vy8zP2NnbnaOoc3Z6oKettbm+aGlspaapgoWJUFJUUVJUtLW37/DxdHZ4QUJDuLq8UlNVbnJ2R0hJXFxdysvNLSwsq62wcXZ6Z2puVVRVdHd70tPUaG1x6OnqcXR4eHyAVldZ4ODi3N3faWtva25xWltdXV9iwsXIn6SpaW9yRUVGeH2BAAAAydO/pLqEyt2zk8idXqhpnMhSe7ZMztXPvdKjk6iAM5c9WXxT3e3Pir2NSWFJeql8Qn5HfrdGYoRkzeDMZbBhudhrrNCMtdmvhp+JUmxXO3w+Vps+R4w8c4l7jrNZfZl3Z6xJyOGjxd+RhKRsb6xNnLCaq9BXZntthKxOaKE8lcNFRWVEdLNPOG1E1Oi6XHhiRn0+XpdORHFL7vboWYhaaoxvL3U2T3dYdZFvLmY1cXh8NGsyr7S4i5OakKSTZJJf0NLUYWNmSZdENzY2hLc8UY5Bt9iEkpaZrLG2f5GBdbFAIGUv+fn6KGcyk8ZuWalPaqxCPz4/oaSn6OnrTINMLG41j5eeTExNTaVLNnI1hL5i1NXWYqlDd7dbgLxiSKRKj8RnzM3PUKdMlJmaoM5yr9V9Q6JIho6UUVNUisFmGl8sHmEwNm40qa6xo6mvfLldO5xFmclw5OTmcXZ609PVj5OW19fZnqSqlp2kp9J4Zmps9vf34eHj5uboMog/VKNEtdd/R59FQJ5GsLKzsrS2q9R7t7i6ValOXKtQYa1RZ69TbbJVu7y+dHl+n6KltLe5c7RYMoU+nKCjW6VEmp6gu9qDz9DSaXB0M4tApaipl5udio+R3d7f7u3vM49BNnU2ra+xTaFFwNyHuLu9f4SJM306wMHDMoE8NZtFfIGEwsXHxsfI/Pz82tvdNJNDbXN3M5hFNXk48vLzvb7BhImNycrMqKus////EoaePwAAAEh0Uk5Tx/3q2uTw6Xvo9tzwx/emGdzI3Of0kPGzhpgpyNdGtmb8rOyhklzUv9Yyoqzj1e8p/VhGcSYwYvI2mWD+GoHHEf7+ETYE/v4Ax+DHCAAAB1NJREFUSMd9lmVcW1kah++678yO+0zdXZHihN/OrMzsjk/brbsbUrzFoTgUhyIDhTYUBgsJkoS2SCkSgRACsZIlITRGSnKTu++5oZTaPh+SD8nze9//Peee92BeT+PhvGn9Bju7eU5OTktfnc8pM/x6ybatjh5z/4I9Lay3e53LbWw0GrlSq9kiamJnsfRywxvLP3yZYv9HlepnGgqFqykX8znaMrosy6Q3yUTqrvlvu79I8fgzlYrjuEqlis+0dirVlkhDGxjsSG23VRD/hw+fV9zfyg0LC6NSqQwhz9rZrbbQDTKZzFBYpuUoeOVSDcX+WeXjP7W0tOTmhuUKBQKxgm+20MW7jp46derAgQMHqTypijtifOdp5ePa5uZmAVg1EoG4potj4QedPrNjeBy4eyLWH6cYRxopG+Yq6xJqamprQbssEWZauzjmxLgzO8ZnODJ+wtc4YqSoKJueKO6ffMK/nJBQU6vMlKDo3cGnT1wBhgFS2nHMm6vB45fOKm7vq80cZTf/sloo4YkV3Wb/2BM37iJmtOHx4VMncYaE95vHyjaLTqsFS2stR9GVEbF/v0FCancPXzg8PHw3TiPhKYSv2JQ19EhRmQU0Zbkws6bL/E3SmXsIJN27ckFPZMmJC0cq/ATWLq2dTflAZmgqRBYPBTEfPx1b0QqQ2pWLBJFydOfnpotHBphKjm7xK0jZnNVGY4PVpCzniTs5/LjYMxUVNqm1FQxC/+n4vSv6H274ZOpEWnukLDHJ5chqIoOos5NiSxuACsQFwsbh1sPEXwcSRQb2Ag/Ma+tv9SksE2h8IayheldR7HelaQDSdrJmFOLzL4njDQF0Wtt8Z8xrm9zE0utTUtoEEITD901K+u7WrVIgLa30cRE9+vii9d8imoGzEXN738BuA4vQkpsxfG9S0j+uXbt2CyhtIObAOtrqozREctZjjm9YRLBnaTQFWkNtxNWkpHN1JSUloJV8OVexNlT4JhZazBsw926OWmcpo1ussBl1yn1Xr149V1xcV1dXUncrZaYlRNsXaQ3HvEVa9TxsnVXRBZaWA5tRWxiwF5RjAwMDxcXFAzuflNDrgyHfua8tZrMT9q6AJwaLr0DvochnqKio6FB/fz9YAyUXZ9OzElG6Y2fNSv5K7C+McomQl2m1dqt19M44pBT19fWTpM12dbAOpTt0Fvb7Fux1XCplxEuEnWZdmSw8bgjR29vbBxz6z4whC0bh6uqKzsL7sQXjUjQqHJcy0IHSdjDuzp07Q0PpPT1g9ZZAdj08fnOELdy5obM1tc1bMKMxFFlSHRwP8ojoOyTp6WBtRzsyMeJosC/Z5cDAoaGva5tbfoE1GkdGjKGh0jKRgSb3j/4vyfX79++nQ1t6a3pvj63Lvv6+or27m1tyV2A/11BCwWLQm9hyU3Z0e3s7cvKvX98OIQy+UK3H1mbf0NA+piBXtRCemBTXUBrjDXCWyrOjOzraSfJvQhHT92Q51GVPLzwWH00ublyELRfzJPFSXMiGkzEre6q+vr4DaP/XVwRhCW7Ph3JIAyCiH5VKYS7DNpv5CitPyMuS61ns7NGHCPC2mwhaxM0fgXxSy4duo72pmhGXjdjWpjKdubtTbILtb8je8wh4+OhRxw+E/nj9TeBHUiMjxp1UGV1fc8Yc5XJ2k8jSyUrJMtD9p6cQj6Y+IwjO4EPoEVk3yVbbo7O5jVEOCz0wtyUmFktOi6TBUNAFjN1+gPgbrHg2WfDh407rO/Z5U5gOeYvg3d9Ml7VBVxYaXatMDJwcBW7rCZP3A1vBWXHKR8V0yVvlDMqaX5KTxNKkUyrKcwIHBwdvQ5BwMMmCs97g90bXyowV5Dn2NrzAZp1Ox+nMFJzPmZic/EZPaL8dvA3MeFMgjn6riqr0zHAnFXcGzAdFl7JLLGRokgMnJr4iTEGTk5ODqKDNG30wumc/08Ez5qOZM3mBSsooFyqsQgZOOZ86Pe2/a/cEMDk54yFxOrvRJS/D03lG8VjJpahwCS8e14TuTs4ZGwucRkxMPBYHJ6f3SKPyMmLsZofF+i2wmTUSNN1GziMHMT3HC0wOZ1Z6xqxyezKSNrhGMZm4Ck23k8nJqT8VFBSMFZAeaebkHEdB1trPHXwLHVxcmTiah/jJ6urUSz8hCpA5NpaTmpNodMjLWPvR0+N10a8qK42hRphukv3VVSBdsmmXclKrzidSIPpap2eH+LJVeZVcMBgScXhIVXV1cmpISEhqcnJyVZAUrWHMUrfnbxdvelbCuQHTrVsXUF1dXQXAV4gGN8Iaxry25kV3mI1vrpZKYLqpLbR/hgcE+fn5BXnvb6FyIXqG09aX3JSWrSiHyWcpZNNkIi0/wdrc3ALvoYtn3ruOL7tcQaXFSl2kjGaItKiVCXAEhWlGXPNWr3v5fYyc6B/IaDK6Rau8XANHkMoYtXree17/X/Fy3Pb7Jrge8WtqBbl448p3Nj3z+wsUuG28t3n54t/x3np1gf0m5+d+/R+ypHeX7/uYbQAAAABJRU5ErkJggg==";
        /// <summary>
        /// No art ships for the icons below, so each is one blank 1x1 PNG placeholder.
        /// </summary>
        public static string BlankBase64 => "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";
        /// <summary>
        /// Each of these forwards to BlankBase64 rather than holding its own literal. Changing
        /// BlankBase64 therefore changes every one of them at once, while giving one its own image
        /// means replacing only that member's expression body.
        /// </summary>
        public static string BackBase64 => BlankBase64;
        /// <summary>
        /// Resolves to the same string as BackBase64 and the rest of this block. Comparing two of
        /// these results cannot tell which member produced them.
        /// </summary>
        public static string IdleBase64 => BlankBase64;
        public static string HeartbeatBase64 => BlankBase64;
        public static string PluggedInBase64 => BlankBase64;
        public static string UnpluggedBase64 => BlankBase64;
        public static string MovingBase64 => BlankBase64;
        public static string PositionBase64 => BlankBase64;
        /// <summary>
        /// Unlike StartXBase64, which has its own literal, this member shares BlankBase64.
        /// </summary>
        public static string StopXBase64 => BlankBase64;
        public static string UpdateBase64 => BlankBase64;
        /// <summary>
        /// Same forwarding as the members above. Renaming or removing any of these breaks callers
        /// even though the value is shared.
        /// </summary>
        public static string ABase64 => BlankBase64;
        public static string BBase64 => BlankBase64;
        public static string CBase64 => BlankBase64;
        /// <summary>
        /// These members are methods that take the state being drawn, so call sites read, for
        /// example, FenceBase64(true). Each expression body returns BlankBase64.
        /// </summary>
        public static string FollowBase64(FollowEnum Follow) => BlankBase64;
        /// <summary>
        /// Follows the same pattern as FollowBase64, with a bool in place of an enum.
        /// </summary>
        public static string SatelliteBase64(bool On) => BlankBase64;
        public static string TrafficBase64(bool On) => BlankBase64;
        public static string RouteBase64(bool On) => BlankBase64;
        /// <summary>
        /// This is the last of the forwarding members. FenceMarker above is the only member
        /// carrying a fence-specific literal.
        /// </summary>
        public static string FenceBase64(bool On) => BlankBase64;
        #endregion Base64

    #region Parameters
    /// <summary>
    /// This is an instance property, not static, so it is reached through an App instance, such as
    /// Application.Current cast to App. Its value comes from the settings collection, not from any
    /// field of the instance.
    /// </summary>
    public int _signalHold
        {
            // The getter runs a LINQ scan of the settings on every read, so its cost grows with
            // the number of settings. A caller using it repeatedly in a loop can read it once into
            // a local.
            get
            {
                // FirstOrDefault takes the first setting whose Description is SignalHoldLength. If
                // there is none, or its Value is null, ?? supplies "5", which int.Parse turns into
                // 5. A present but non-numeric Value such as "5s" makes int.Parse throw
                // FormatException, and a number beyond Int32 range throws OverflowException, so a
                // bad stored value fails here rather than falling back to the default.
                return int.Parse(Models.Setting.Settings.FirstOrDefault(f => f.Description == "SignalHoldLength")?.Value ?? "5");
            }
        }
        /// <summary>
        /// Works the same way as _signalHold: an instance property computed from the shared
        /// settings on each access.
        /// </summary>
        public int _signalDistance
        {
            get
            {
                // Uses the same lookup-then-parse chain with a fallback of "200". For example, a
                // stored Value of "350" yields 350 and a missing entry yields 200. A malformed
                // Value throws instead of falling back.
                return int.Parse(Models.Setting.Settings.FirstOrDefault(f => f.Description == "SignalRange")?.Value ?? "200");
            }
        }
        /// <summary>
        /// Read-only flag derived from the UsePolygons setting.
        /// </summary>
        public bool _polygonsCheck
        {
            get
            {
                // Only the exact text "True" yields true. Values like "true", "TRUE", " True" or a
                // missing entry all give false, because string == is an ordinal, case-sensitive
                // comparison and a null Value simply fails to match. The ternary returns the same
                // result as the comparison alone.
                return Models.Setting.Settings.FirstOrDefault(f => f.Description == "UsePolygons")?.Value == "True" ? true : false;
            }
        }
        /// <summary>
        /// Exposes the raw text of the LocationUploadFrequency setting without conversion.
        /// </summary>
        public string _locationFrequency
        {
            get
            {
                // There is no default here. A missing entry or a null Value returns null, so
                // callers must handle null before parsing or using the text.
                return Models.Setting.Settings.FirstOrDefault(f => f.Description == "LocationUploadFrequency")?.Value;
            }
        }
        /// <summary>
        /// Read-only flag derived from the LocationTracking setting.
        /// </summary>
        public bool _locationCheck
        {
            get
            {
                // Follows the same rule as _polygonsCheck: only the exact, case-sensitive "True"
                // gives true, and anything else, including absence, gives false.
                return Models.Setting.Settings.FirstOrDefault(f => f.Description == "LocationTracking")?.Value == "True" ? true : false;
            }
        }
        /// <summary>
        /// Exposes the raw LoggingLocation text.
        /// </summary>
        public string _loggingPath
        {
            get
            {
                // Returns null when no setting has this Description. The text is handed back
                // unchanged, with no trimming or path validation in this getter.
                return Models.Setting.Settings.FirstOrDefault(f => f.Description == "LoggingLocation")?.Value;
            }
        }

        /// <summary>
        /// Exposes the raw text of the Logging setting.
        /// </summary>
        public string _loggingLevel
        {
            // Like every accessor here, this getter has no setter, so changing the value means
            // changing the entry in the settings collection.
            get
            {
                // Returns null when absent. If several settings share the Description "Logging",
                // FirstOrDefault returns the first one in enumeration order and the rest are
                // ignored. The same holds for every lookup in this region.
                return Models.Setting.Settings.FirstOrDefault(f => f.Description == "Logging")?.Value;
            }
        }
        /// <summary>
        /// Exposes the FAVersion setting as a string.
        /// </summary>
        public string _faVersion
        {
            // Re-evaluated on each read, like the other accessors.
            get
            {
                // The fallback "1" is a string and nothing is parsed. Any stored text, such as
                // "2.1", is returned exactly as stored, and only a missing entry or a null Value
                // produces "1".
                return Models.Setting.Settings.FirstOrDefault(f => f.Description == "FAVersion")?.Value ?? "1";

            }
        }
        /// <summary>
        /// Read-only flag derived from the InspectionAvailability setting.
        /// </summary>
        public bool _inspectionCheck
        {
            // Computed on each access, with no cached copy between reads.
            get
            {
                // Only the exact text "True" enables this flag. A missing entry gives false, so
                // inspection reads as unavailable until the setting exists with that value.
                return Models.Setting.Settings.FirstOrDefault(f => f.Description == "InspectionAvailability")?.Value == "True" ? true : false;
            }
        }
        /// <summary>
        /// Exposes the raw text of the DefaultScannerEngine setting.
        /// </summary>
        public string _scanMethod
        {
            // This getter performs the same Description lookup as the others, with no default.
            get
            {
                // Returns null when the entry is missing or its Value is null. Callers choosing a
                // scanner engine from this must treat null as a separate case.
                return Models.Setting.Settings.FirstOrDefault(f => f.Description == "DefaultScannerEngine")?.Value;
            }
        }
        #endregion Parameters
    }
}
